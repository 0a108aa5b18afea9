using UnityEngine;

// Art that shipped in packed bundles; here every bundle is already unpacked into Resources, so
// assets load by name whatever their group.
public static class PackedManager
{
	public enum bundleGroups { MP_Images, CAREER, LOADING, ambience, music }

	public static bool unpacked = true;

	public static Texture2D LoadTexture(bundleGroups group, string name)
	{
		return Resources.Load<Texture2D>(name);
	}

	public static AudioClip LoadAudio(bundleGroups group, string name)
	{
		return Resources.Load<AudioClip>(name);
	}
}
