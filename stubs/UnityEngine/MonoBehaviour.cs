// Stand-in for Unity's MonoBehaviour (UnityEngine): coroutines started by enumerator or by method name, print.
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = Host.FindMethod(GetType(), methodName, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { value } : null, null);
			return Host.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { foreach (var c in Host.coroutines.Where(c => c.owner == this && c.methodName == methodName)) c.done = true; }

		public static void print(object message) => Debug.Log(message);
	}
}
