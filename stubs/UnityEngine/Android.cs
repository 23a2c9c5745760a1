// Stand-in of Unity's AndroidJavaClass/AndroidJavaObject as the billing device: the activity answers
// each Purchase_Order on the next frame, unpaid unless a test has set Host.AnswerPaid.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            return default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName != "Purchase_Order") return;
            string answer = Host.AnswerPaid ? "AndroidCallback_PurchaseSucc" : "AndroidCallback_PurchaseFailed";
            string result = args.Length > 0 ? args[0].ToString() : "";
            Scene.Post(() =>
            {
                foreach (Component c in Scene.AllComponents(typeof(MonoBehaviour)))
                    if (c.GetType().Name == "AndroidPurchaseManager") { c.SendMessage(answer, result); return; }
            });
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
