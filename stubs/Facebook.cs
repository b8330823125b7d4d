// Stand-in for the Facebook SDK for Unity (Facebook.Unity): Init marks the SDK initialised and calls
// back at once; ShareLink prints the link through Engine.Log and answers with a result carrying no
// error, not cancelled, whose raw result names the link. Engine.Resetting makes it uninitialised.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IShareResult : IResult { }

    public sealed class FB
    {
        sealed class ShareResult : IShareResult
        {
            public string Error => null;
            public bool Cancelled => false;
            public string RawResult { get; }
            public ShareResult(string raw) { RawResult = raw; }
            public override string ToString() => "ShareResult: " + RawResult;
        }

        static bool initialized;

        static FB()
        {
            Engine.Resetting += () => initialized = false;
        }

        public static bool IsInitialized => initialized;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            initialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Engine.Log("[facebook] activate app");
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "",
            Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            string link = contentURL == null ? "" : contentURL.ToString();
            Engine.Log("[facebook] share " + link + " \"" + contentTitle + "\" \"" + contentDescription + "\""
                + (photoURL == null ? "" : " " + photoURL));
            callback?.Invoke(new ShareResult("{\"shared\":\"" + link + "\"}"));
        }
    }
}
