/// <summary>
/// Whether the OS lets the app post notifications, or has not yet asked.
/// </summary>
public enum OSNotificationPermission {
	NotDetermined,
	Denied,
	Authorized
}
