// Stand-in for the Android side of the Unity player (com.unity3d.player.UnityPlayer and its current activity, whose initBeforePay starts the game's payment).
namespace StandIn.Android
{
    public class UnityPlayer
    {
        public static Activity currentActivity = new Activity();
    }

    public class Activity
    {
        // The payment stand-in answers unpaid: it never marks the item paid.
        public void initBeforePay(string id) => Java.Print("payment for " + id + ": not paid");
    }
}
