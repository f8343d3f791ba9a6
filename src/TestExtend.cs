/*
 * Logs the outcome of casts and type tests over a three-level class chain, Father, Middle, Son,
 * when the component starts.
 */
using UnityEngine;

/// <summary>
/// C#的游戏对象继承，注意非public对谁才可见的问题
/// </summary>
public class TestExtend : MonoBehaviour
{
	void Start ()
    {
        Father f = new Father();
        Middle m = new Middle();
        Son s = new Son();
        
        Middle fs =(Middle) s;
        // s is a Son, so this branch always logs and the Middle branch never runs.
        if (s as Son != null)
        {
            Debug.Log(s.ToString() + " Son");
        }
        else if (fs as Middle != null)
        {
            Debug.Log(fs.ToString() + " Middle");
        }
        // m is a plain Middle, so as Son yields null and the is Middle branch logs it.
        if ((m as Son) != null)
        {
            Debug.Log((m as Son).ToString());
        }else if (m is Middle)
        {
            Debug.Log(m.ToString());
        }
        if (s is Middle)
        {
            Debug.Log("Son is Father");
        }
	}
	
	void Update ()
    {
	
	}
}

class Father
{
    string fatherValue = "a";
}

class Middle : Father
{
    string middleValue = "b";
}

class Son : Middle
{
    string sonValue = "b";
}
