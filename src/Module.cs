/*
 * Base MonoBehaviour giving subclasses two logging helpers that prefix the object name. When
 * WebMediator.no_native is set they also add the calling method's name and the millisecond part of
 * the current time.
 */
using UnityEngine;

public class Module : MonoBehaviour
{
    public void Log(object message)
    {
        if (WebMediator.no_native)
        {
            System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1);
            System.Reflection.MethodBase methodBase = stackFrame.GetMethod();
            Debug.Log(gameObject.name + " : " + methodBase.Name + " --- " + message + " t:" + System.DateTime.Now.Millisecond);
        }
        else
        {
            Debug.Log(gameObject.name + " : " + message);
        }
    }

    public void Log2(object message)
    {
        if (WebMediator.no_native)
        {
            // Frame 2 skips Log2 and its caller, naming the method one level further up.
            System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(2);
            System.Reflection.MethodBase methodBase = stackFrame.GetMethod();
            Debug.Log(gameObject.name + " : " + methodBase.Name + " --- " + message + " t:" + System.DateTime.Now.Millisecond);
        }
        else
        {
            Debug.Log(gameObject.name + " : " + message);
        }
    }
}
