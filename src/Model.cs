// The game's base of screen models: the error code of its last request, whether it has loaded,
// and the request a screen runs before it shows (by default none: the callback is called at once).
using System;
using System.Collections;
using System.Collections.Generic;

public class Model : IModel
{
    public int err;
    public bool load_flg;

    public Model()
    {
    }

    public Model(Model origin)
    {
        if (origin == null)
        {
            return;
        }
        err = origin.err;
        load_flg = origin.load_flg;
    }

    public int getErr()
    {
        return err;
    }

    public virtual void init(Dictionary<string, object> data)
    {
    }

    public virtual IEnumerator ApiRequest(Action callback = null)
    {
        if (callback != null)
        {
            callback();
        }
        yield break;
    }

    public virtual void Clear()
    {
    }

    public virtual IEnumerator Update()
    {
        yield break;
    }
}
