/*
 * Start passes three lambdas to helpers that invoke them at once: one as System.Action, one as the
 * custom MyDelegate, and one as Func<int> whose returned 100 is logged.
 */
using UnityEngine;

public class InlineExample : MonoBehaviour
{
    public delegate void MyDelegate();

    void Start()
    {
        DoSomething(() =>
        {
            Debug.Log("Inline");
        });
        DoDelegate(() =>
        {
            Debug.Log("Inline using Delegate");
        });

        Debug.Log(DoResult<int>(() => 
        {
            return 100;
        }
        ));
    }

    public void testa()
    {
        Debug.Log("A");
    }
    public void DoSomething(System.Action cmd)
    {
        cmd();
    }
    public void DoDelegate(MyDelegate cmd)
    {
        cmd();
    }

    public T DoResult<T>(System.Func<T> actionwithResult)
    {
        return actionwithResult();
    }
}
