// Stand-in for the Facebook SDK: Init calls back at once; a loader script hands its platform
// implementation to FB when it starts. Nothing reaches Facebook.
using System;
using Facebook;
using UnityEngine;

public static class FB
{
    static IFacebook facebook;

    public static void Init(Facebook.InitDelegate onInitComplete, Action<bool> onHideUnity, string authResponse)
    {
        Console.WriteLine("Facebook: init");
        onInitComplete();
    }

    public abstract class CompiledFacebookLoader : MonoBehaviour
    {
        protected abstract IFacebook fb { get; }

        void Start() { facebook = fb; }
    }
}

namespace Facebook
{
    public delegate void InitDelegate();

    public interface IFacebook { }

    public class IOSFacebook : MonoBehaviour, IFacebook { }

    public static class FBComponentFactory
    {
        public enum IfNotExist { AddNew, ReturnNull }

        static GameObject holder;

        /// <summary>Finds T on the SDK's kept object, adding it for AddNew.</summary>
        public static T GetComponent<T>(IfNotExist ifNotExist) where T : MonoBehaviour, new()
        {
            if (holder == null)
            {
                holder = new GameObject("FacebookObject");
                UnityEngine.Object.DontDestroyOnLoad(holder);
            }
            T found = holder.GetComponent<T>();
            return found != null || ifNotExist == IfNotExist.ReturnNull ? found : holder.AddComponent<T>();
        }
    }
}
