/*
 * Sends events and user properties to the analytics platforms through Analytics. Every event
 * overload ends in Send, which logs the event once for each platform in the array it receives. The
 * dimension and property setters first reduce a number to the name of the highest step it has
 * reached, using StepReached. They then set that name as a GameAnalytics custom dimension or,
 * through SetUserProperty, as a Firebase and Facebook property.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn.Services;

namespace DalraVo.TransportLayer
{
    public enum AnalyticPlatform
    {
        GameAnalytics,
        Firebase,
        Facebook
    }

    public partial class TransportLayer
    {
        /// <summary>
        /// Sends the game's events to the analytics platforms, and which step of a scale a player has
        /// reached: GameAnalytics as its three custom dimensions, Firebase and Facebook as user properties.
        /// </summary>
        public static class AnalyticManager
        {
            /// <summary>
            /// Used by every SendEvent overload without a platform list, and when a given list is
            /// empty.
            /// </summary>
            private static readonly AnalyticPlatform[] AllPlatforms = { AnalyticPlatform.GameAnalytics, AnalyticPlatform.Firebase, AnalyticPlatform.Facebook };
            private static readonly AnalyticPlatform[] UserPropertyPlatforms = { AnalyticPlatform.Firebase, AnalyticPlatform.Facebook };

            public static void SendEvent(string eventName, float value)
            {
                Send(eventName, value, null, AllPlatforms);
            }

            // No platforms named: all of them.
            public static void SendEvent(string eventName, AnalyticPlatform[] platforms)
            {
                // platforms must not be null; an empty array falls back to all three platforms.
                Send(eventName, null, null, platforms.Length > 0 ? platforms : AllPlatforms);
            }

            public static void SendEvent(string eventName, Dictionary<string, object> parameters)
            {
                Send(eventName, null, parameters, AllPlatforms);
            }

            public static void SendEvent(string eventName, Dictionary<string, object> parameters, float value)
            {
                Send(eventName, value, parameters, AllPlatforms);
            }

            public static void SetCustomDimension01(int value, Dictionary<string, int> dimension)
            {
                Analytics.SetUserProperty(AnalyticPlatform.GameAnalytics.ToString(), "CustomDimension01", StepReached(value, dimension));
            }

            public static void SetCustomDimension02(int value, Dictionary<string, int> dimension)
            {
                Analytics.SetUserProperty(AnalyticPlatform.GameAnalytics.ToString(), "CustomDimension02", StepReached(value, dimension));
            }

            public static void SetCustomDimension03(int value, Dictionary<string, int> dimension)
            {
                Analytics.SetUserProperty(AnalyticPlatform.GameAnalytics.ToString(), "CustomDimension03", StepReached(value, dimension));
            }

            public static void SetCustomDimension(string label, int value, Dictionary<string, int> dimension)
            {
                SetUserProperty(label, StepReached(value, dimension));
            }

            public static void SetUserProperty(string propertyLabel, int value, List<int> valueList)
            {
                // Each listed int becomes a step named by its own text, so [1, 5, 10] with value 7
                // sets "5". A duplicate int makes ToDictionary throw.
                SetUserProperty(propertyLabel, StepReached(value, valueList.ToDictionary(step => step.ToString())));
            }

            public static void SetUserProperty(string propertyLabel, string value)
            {
                // GameAnalytics is not in this list; it gets values only through the three
                // SetCustomDimension0N methods.
                foreach (AnalyticPlatform platform in UserPropertyPlatforms)
                    Analytics.SetUserProperty(platform.ToString(), propertyLabel, value);
            }

            // The name of the highest step the value has reached.
            private static string StepReached(int value, Dictionary<string, int> steps)
            {
                // Stays null when steps is empty or no step value is at or below value, and that
                // null is passed on as the property value.
                string reached = null;
                int reachedValue = int.MinValue;
                foreach (KeyValuePair<string, int> step in steps)
                {
                    // Keeps the largest step value not above value, whatever the entry order. For
                    // {"low":0,"mid":10,"high":50} and value 25, low and then mid win and high is
                    // skipped, giving "mid". The strict > keeps the first of two equal values.
                    if (step.Value <= value && step.Value > reachedValue)
                    {
                        reached = step.Key;
                        reachedValue = step.Value;
                    }
                }
                return reached;
            }

            /// <summary>
            /// value is null for the overloads that take none, so platforms receive no value rather
            /// than 0.
            /// </summary>
            private static void Send(string eventName, float? value, Dictionary<string, object> parameters, AnalyticPlatform[] platforms)
            {
                foreach (AnalyticPlatform platform in platforms)
                    Analytics.LogEvent(platform.ToString(), eventName, value, parameters);
            }
        }
    }
}
