/*
 * Base panel whose MoveIn and MoveOut fire the Animator triggers In and Out. Subclasses may
 * override both.
 */
using UnityEngine;

public class NovelInterface : MonoBehaviour
{
    public virtual void MoveIn()
    {
        GetComponent<Animator>().SetTrigger("In");
    }

    public virtual void MoveOut()
    {
        GetComponent<Animator>().SetTrigger("Out");
    }
}
