// Stand-in for UnityEngine.AndroidJavaClass / AndroidJavaObject on the phone: the static field
// "currentActivity" of "com.unity3d.player.UnityPlayer" is the game's Android activity. It prints
// every call through Engine.Log as "[activity] Method(arg1, arg2, ...)" and answers the calls that
// expect an answer as the phone would, through UnitySendMessage (GameObject.Find(object)
// .SendMessage(method, message)) on the next frame:
//   ShowAds(callbackMethod, type, extra) with a callback method named in the first argument:
//     type "8"  (is a rewarded video ready)   -> "true"
//     type "7" / "14" (show a rewarded video) -> "true"  (watched to the end)
//     type "17" (does the video need a download) -> "false"
//   Payment(itemID) -> PaymentFail("unpaid"): billing never takes a payment.
// Every other call (ShowAds without a callback, CheckPoint, CheckRunTime, GetPushText) is only printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity"
                && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)AndroidJavaObject.Activity;
            throw new InvalidOperationException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }
    }

    public sealed class AndroidJavaObject
    {
        /// <summary>The Unity object the activity's native code sends its replies to.</summary>
        const string Receiver = "AndroidManager";

        internal static readonly AndroidJavaObject Activity = new AndroidJavaObject();

        struct Reply { public string obj, method, message; public float sentAt; }
        static readonly List<Reply> pending = new List<Reply>();
        static bool hooked;

        AndroidJavaObject() { }

        public void Call(string methodName, params object[] args)
        {
            args = args ?? new object[0];
            Engine.Log("[activity] " + methodName + "(" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + ")");
            string Arg(int i) => i < args.Length && args[i] != null ? args[i].ToString() : string.Empty;

            if (methodName == "ShowAds" && Arg(0) != string.Empty)
            {
                switch (Arg(1))
                {
                    case "8":
                    case "7":
                    case "14": SendLater(Receiver, Arg(0), "true"); break;
                    case "17": SendLater(Receiver, Arg(0), "false"); break;
                }
            }
            else if (methodName == "Payment")
            {
                SendLater(Receiver, "PaymentFail", "unpaid");
            }
        }

        /// <summary>UnitySendMessage from the phone: delivered on the next frame.</summary>
        static void SendLater(string obj, string method, string message)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.FrameUpdate += Deliver;
                Engine.Resetting += Reset;
            }
            pending.Add(new Reply { obj = obj, method = method, message = message, sentAt = Time.realtimeSinceStartup });
        }

        static void Deliver()
        {
            if (pending.Count == 0) return;
            float now = Time.realtimeSinceStartup;
            List<Reply> due = pending.FindAll(r => r.sentAt < now);
            pending.RemoveAll(r => r.sentAt < now);
            foreach (Reply r in due)
            {
                GameObject go = GameObject.Find(r.obj);
                if (go == null)
                {
                    Engine.Log("[activity] UnitySendMessage: object " + r.obj + " not found");
                    continue;
                }
                Engine.Log("[activity] -> " + r.obj + "." + r.method + "(" + r.message + ")");
                go.SendMessage(r.method, r.message);
            }
        }

        static void Reset()
        {
            pending.Clear();
            Engine.FrameUpdate -= Deliver;
            Engine.Resetting -= Reset;
            hooked = false;
        }
    }
}
