// Stand-in for Steamworks.NET's Callback<T> and CallResult<T> (Steam not rebuilt): each registers its handler with SteamAPI's callback pump;
// a Callback gets every result of its type, a CallResult the result of the call it was last Set to.
namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T aParam);

		private DispatchDelegate func;

		private Callback(DispatchDelegate aFunc)
		{
			func = aFunc;
			SteamAPI.handlers.Add((aCall, aResult) =>
			{
				if (aCall == 0 && aResult is T) func((T)aResult);
			});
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
			SteamAPI.handlers.Add((aCall, aResult) =>
			{
				if (aCall != 0 && aCall == apiCall.m_SteamAPICall && aResult is T) func((T)aResult, false);
			});
		}

		public static CallResult<T> Create(APIDispatchDelegate aFunc = null)
		{
			return new CallResult<T>(aFunc);
		}

		/// <summary>
		/// Waits for aCall's result (a result of an earlier call no longer comes); a null aFunc keeps the handler given before.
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
