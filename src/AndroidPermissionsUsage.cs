using UnityEngine;

public class AndroidPermissionsUsage
{
	private const string WRITE_STORAGE_PERMISSION = "android.permission.WRITE_EXTERNAL_STORAGE";
	private const string READ_STORAGE_PERMISSION = "android.permission.READ_EXTERNAL_STORAGE";

	static AndroidPermissionsUsage _instance;

	string[] permissionNames = new string[] { WRITE_STORAGE_PERMISSION, READ_STORAGE_PERMISSION };

	private AndroidPermissionsUsage()
	{

	}

	public static AndroidPermissionsUsage Instance
	{
		get
		{
			// Created on first access; the private constructor leaves this as the only instance.
			if (_instance == null)
			{
				_instance = new AndroidPermissionsUsage();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Initiates permissions check/grant
	/// </summary>
	public void InitiatePermissionsUsage()
	{
		// Checks the permissions state
		if (!CheckPermissions())
		{
			// If state is not granted -> asks user to grant
			AskForGrantPermissions();
		}
	}

	/// <summary>
	/// Checks the permissions
	/// </summary>
	/// <returns><c>true</c>, if permissions was granted, <c>false</c> otherwise.</returns>
	private bool CheckPermissions()
	{
		// Skips permission handling on platforms other than Android
		if (Application.platform != RuntimePlatform.Android)
			return true;

		// Only the write permission decides whether a request is made; the read permission is
		// requested alongside it but never checked on its own.
		return AndroidPermissionsManager.IsPermissionGranted(WRITE_STORAGE_PERMISSION);
	}

	/// <summary>
	/// Asks for permission to use Storage
	/// </summary>
	private void AskForGrantPermissions()
	{
		// Both permissions go out in one request, and the callbacks only log, so the outcome is
		// not stored.
		AndroidPermissionsManager.RequestPermission(permissionNames, new AndroidPermissionCallback(
			grantedPermission =>
			{
				Debug.Log("permissions granted");
			},
			deniedPermission =>
			{
				Debug.Log("permissions denied");
			}));
	}
}
