// Stand-in for the Firebase Analytics SDK: records logged events and user properties locally and prints them.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    /// <summary>
    /// Nothing is sent; events go to Events and user properties to UserProperties.
    /// </summary>
    public static class FirebaseAnalytics
    {
        /// <summary>One logged event.</summary>
        public class LoggedEvent
        {
            public string Name;
            public Parameter[] Parameters;
        }

        public static readonly List<LoggedEvent> Events = new List<LoggedEvent>();
        public static readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            LoggedEvent e = new LoggedEvent();
            e.Name = name;
            e.Parameters = parameters;
            Events.Add(e);
            Debug.Log("Firebase event " + name + " " + string.Join(", ", (object[])parameters));
        }

        public static void SetUserProperty(string name, string property)
        {
            UserProperties[name] = property;
            Debug.Log("Firebase user property " + name + " = " + property);
        }
    }
}
