// The host's entry into the engine stand-in (not a Unity type): steps frames, clicks objects, holds keys.
// Used by the player stand-in (stubs/UnityPlayer) and by the tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        // Makes the billing device answer paid; only a test may set it.
        public static bool AnswerPaid;

        // Runs frames of 1/60 s.
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Scene.Step();
        }

        // Runs frames for that many unscaled seconds.
        public static void Wait(float seconds)
        {
            Step((int)Math.Ceiling(seconds / Time.Step - 1e-4));
        }

        // Sends OnClick to the active object of that name, or path "a/b/c" from any object; false if none,
        // or if its BoxCollider is disabled: NGUI's touch reaches enabled colliders only.
        public static bool Click(string nameOrPath)
        {
            GameObject go = FindActive(nameOrPath);
            BoxCollider box = go == null ? null : go.GetComponent<BoxCollider>();
            if (go == null || box != null && !box.enabled) return false;
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        // Holds the key while frames run for that many seconds.
        public static void HoldKey(KeyCode key, float seconds)
        {
            Input.s_Held.Add(key);
            Wait(seconds);
            Input.s_Held.Remove(key);
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
        }

        // The device sends the app to the background.
        public static void Pause()
        {
            Broadcast("OnApplicationPause", true);
        }

        static void Broadcast(string method, object arg)
        {
            foreach (Component c in new List<Component>(Scene.AllComponents(typeof(MonoBehaviour))))
                Scene.Call((MonoBehaviour)c, method, arg, arg != null, true);
        }

        static GameObject FindActive(string nameOrPath)
        {
            int slash = nameOrPath.IndexOf('/');
            string first = slash < 0 ? nameOrPath : nameOrPath.Substring(0, slash);
            foreach (Component t in Scene.AllComponents(typeof(Transform)))
            {
                if (t.name != first) continue;
                if (slash < 0) return t.gameObject;
                Transform found = ((Transform)t).Find(nameOrPath.Substring(slash + 1));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }
    }
}
