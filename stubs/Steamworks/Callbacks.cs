// Stand-in for Steamworks.NET's Callback<T> and CallResult<T> (Steam not rebuilt): they keep the handler and the call handle they are given; Steam never runs, so no handler is ever called.
namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T aParam);

		private DispatchDelegate func;

		private Callback(DispatchDelegate aFunc)
		{
			func = aFunc;
		}

		public static Callback<T> Create(DispatchDelegate aFunc)
		{
			return new Callback<T>(aFunc);
		}
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T aParam, bool anIOFailure);

		private APIDispatchDelegate func;
		private SteamAPICall_t apiCall;

		private CallResult(APIDispatchDelegate aFunc)
		{
			func = aFunc;
		}

		public static CallResult<T> Create(APIDispatchDelegate aFunc = null)
		{
			return new CallResult<T>(aFunc);
		}

		/// <summary>
		/// Waits for aCall's result (which never comes); a null aFunc keeps the handler given before.
		/// </summary>
		public void Set(SteamAPICall_t aCall, APIDispatchDelegate aFunc = null)
		{
			apiCall = aCall;
			if (aFunc != null)
			{
				func = aFunc;
			}
		}
	}
}
