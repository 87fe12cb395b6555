/*
 * Coroutine helper that runs one API call with the current user's common post parameters. It
 * yields each frame until the API manager finishes, throws on an error code, and otherwise passes
 * the response dictionary to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using QuavoVio;
static class SuperUltraHyperMiracleCheapRequest
{
    private static Dictionary<string, string> _getPost()
    {
        return AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid);
    }

    public static System.Collections.IEnumerator Request(APIDefine.API_IDS request_id, System.Action<Dictionary<string, object>> onComplete)
    {
        APIManager api = APIManager.Instance;
        Dictionary<int, int> loadId = new Dictionary<int, int>();
        Dictionary<string, string> post = _getPost();
        api.init(false);
        int id = api.CallStack(request_id, post);
        loadId.Add(0, id);
        api.CallRun(null, true, true);
        while (!api.isFinish())
        {
            yield return null;
        }

        // Any nonzero isErr result for the stored call counts as failure.
        bool err = api.isErr(loadId[0]) != 0;

        if (err == true)
        {
            throw new System.Exception("なんか通信エラーです");            
        }

        onComplete(api.getData(loadId[0]));
    }
}
