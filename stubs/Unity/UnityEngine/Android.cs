// Stand-in for Unity's Java bridge and the phone behind it (not the game's code): every call is logged;
// the QQ sign-in answers with this device's identity; billing answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string method, params object[] args) => Phone.Receive(className, method, args);
        public void CallStatic(string method, params object[] args) => Phone.Receive(className, method, args);
        public T GetStatic<T>(string field) => (T)(object)new AndroidJavaObject(className + "." + field);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>The phone's side of the bridge. Answers come back as UnitySendMessage to a scene object, on the
    /// main thread at the next frame.</summary>
    public static class Phone
    {
        public static readonly List<string> Calls = new List<string>();
        /// <summary>Whether the billing service took the money for a pay code. This stand-in never does.</summary>
        public static Func<string, bool> Billing = payCode => false;

        internal static void Receive(string cls, string method, object[] args)
        {
            string line = cls + "." + method + "(" + string.Join(", ", args.Select(a => a is byte[] b ? "byte[" + b.Length + "]" : a is AndroidJavaObject o ? o.className : "" + a)) + ")";
            lock (Calls) Calls.Add(line);
            Debug.Log("[phone] " + line);
            if (method == "login")
            {
                string id = SystemInfo.deviceUniqueIdentifier;
                string json = "{\"openid\":\"" + id + "\",\"access_token\":\"at-" + id + "\",\"pay_token\":\"pt-" + id + "\",\"pf\":\"android\",\"pfkey\":\"pfkey-" + id + "\"}";
                UnitySendMessage("TencentAndroidReceiver", "LoginMessage", json);
            }
            else if (method == "pay")
            {
                string code = "" + args.Last();
                UnitySendMessage("AndroidMMReceiver", Billing(code) ? "BuySucc" : "BuyFail", code);
            }
        }

        /// <summary>Sends a message to the scene's object of that name, as the native side does.</summary>
        public static void UnitySendMessage(string objectName, string method, string arg)
        {
            Engine.Post(() =>
            {
                var go = Engine.AllObjects(true).FirstOrDefault(g => g.name == objectName);
                if (go == null) Debug.LogError("UnitySendMessage: no object " + objectName);
                else go.SendMessage(method, arg);
            });
        }
    }
}
