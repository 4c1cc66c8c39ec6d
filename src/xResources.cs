/*
 * Loads Unity resources through a cache in Data keyed by path, so each path is loaded from
 * Resources at most once; a path that loads nothing is cached as null and not tried again.
 */
using UnityEngine;

public static class xResources
{
	public static void PreloadResources()
	{
	}

	public static T Load<T>(string path) where T: Object {
		if(!Data.cachedResources.ContainsKey(path))
			Data.cachedResources[path] = Resources.Load<T>(path);
		return (T) Data.cachedResources[path];
	}
}
