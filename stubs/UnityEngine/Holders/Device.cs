// Stand-in for Unity's engine: phone and editor services (Handheld, Gizmos, Android Java calls, WWW); there is no phone, editor or network here.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Handheld
    {
        public static int vibrations;
        public static void Vibrate() => vibrations++;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Both draw methods have empty bodies, so nothing is drawn, whereas Unity draws these
        /// shapes in the editor's Scene view.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public partial class AndroidJavaObject
    {
        public static readonly List<string> Calls = new List<string>();
        readonly string className;
        AndroidJavaObject(string className, bool record) { this.className = className; }
        public AndroidJavaObject(string className, params object[] args) { this.className = className; Log("new " + className + "(" + string.Join(", ", args) + ")"); }
        void Record(string method, object[] args) => Log(className + "." + method + "(" + string.Join(", ", args) + ")");
        static void Log(string call) { Calls.Add(call); Debug.Log("[Android] " + call); }
        public override string ToString() => className;
        static T Default<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name, false) : typeof(T) == typeof(string) ? (T)(object)name : default;

        public void Call(string method, params object[] args) => Record(method, args);
        public T Call<T>(string method, params object[] args) { Record(method, args); return Default<T>(className + "." + method + "(...)"); }
        public T GetStatic<T>(string field) { Log(className + "." + field); return Default<T>(className + "." + field); }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public partial class WWW : System.IDisposable
    {
        public string error;
        public byte[] bytes = new byte[0];
        public bool isDone => true;

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : null;
            if (path != null && File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Cannot load " + url;
        }

        public Texture2D texture
        {
            get
            {
                bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                return png ? new Texture2D(BigEndian(16), BigEndian(20)) : new Texture2D(8, 8);
            }
        }
        public void Dispose() => bytes = new byte[0];
        int BigEndian(int i) => bytes[i] << 24 | bytes[i + 1] << 16 | bytes[i + 2] << 8 | bytes[i + 3];
    }
}
