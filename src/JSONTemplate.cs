/*
 * Base of the screens that build themselves from a JSON answer: LoadTemplate posts the request to
 * the address in JSONRequest.URL_API at the time of the call, parses the answer and hands it to
 * ApplyTemplate, which the subclass overrides to clone templatePrefab per entry. A failed request
 * or an unreadable answer is logged and nothing is applied.
 */
using FullSerializer;
using RENNOTIA.REST;
using UnityEngine;

public class JSONTemplate : MonoBehaviour
{
    public GameObject templatePrefab;

    public virtual void ApplyTemplate(fsData res)
    {
    }

    public void LoadTemplate(RestRequest request)
    {
        JSONRequest.Exec(this, JSONRequest.URL_API, request, (Response response) =>
        {
            if (!string.IsNullOrEmpty(response.err))
            {
                Debug.LogWarning("[JSONTemplate] " + response.err);
                return;
            }
            fsData data;
            try
            {
                data = fsJsonParser.Parse(response.json);
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("[JSONTemplate] " + e.Message);
                return;
            }
            ApplyTemplate(data);
        });
    }
}
