/// <summary>
/// Lists notification permission states with values 0 to 2 fixed explicitly, so stored numbers keep
/// their meaning.
/// </summary>
public enum OSNotificationPermission {
    NotDetermined = 0,     // Your app has not requested notification permission yet.
    Denied = 1,            // The user has denied your app's request to show notifications.
    Authorized = 2
}
