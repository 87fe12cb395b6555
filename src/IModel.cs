/*
 * Requires an Update method returning a non-generic IEnumerator, which callers advance with
 * MoveNext.
 */
using System.Collections;

public interface IModel
{
    IEnumerator Update();
}
