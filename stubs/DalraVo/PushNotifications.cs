// Stand-in for the phone's push notification service behind TransportLayer.InitializeNotificationManager (OneSignal): counts the permission prompts shown.
namespace StandIn.Services
{
    public static class PushNotifications
    {
        public static int PermissionPrompts;

        static PushNotifications()
        {
            Engine.ResetHandlers += () => PermissionPrompts = 0;
        }

        public static void PromptForPermission()
        {
            PermissionPrompts++;
            ConsoleHost.Out.WriteLine("[device] asks to allow notifications");
        }
    }
}
