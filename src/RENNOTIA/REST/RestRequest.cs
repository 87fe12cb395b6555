/*
 * Sends requests to the game server with Unity's WWW and reports the outcome in a Response. The
 * RestRequest overloads serialize the request to JSON and post it; the string overload sends a GET
 * to the endpoint with the string appended. One overload lets the caller poll a Response it owns,
 * and the other builds a fresh Response and hands it to a callback when the download ends.
 */
using SimpleJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using fastJSON;
using FullSerializer;

namespace RENNOTIA.REST {

    public class RestRequest {
        public RestAuth Auth;
        public Dictionary<string,string> Requests;
    }

    public class Response {
        public bool isDone;
        public string err = string.Empty;
        public string json = string.Empty;
    }

    public class JSONRequest {

        public static string URL_API = "http://api.game.example/";

        public static void Exec(MonoBehaviour caller, string apiEndpoint, RestRequest request, Response response) {
			caller.StartCoroutine(RequestData(apiEndpoint,request,response));
		}

        public static void Exec(MonoBehaviour caller, string apiEndpoint, RestRequest request, Action<Response> callback) {
            caller.StartCoroutine(RequestDataWithCallback(apiEndpoint,request,callback));
		}
        public static void Exec(MonoBehaviour caller, string apiEndpoint, string request, Response response) {
            caller.StartCoroutine(RequestPODData(apiEndpoint, request, response));
		}
        
        /// <summary>
        /// The fields are reset first, so a reused Response reads as not done until the new
        /// download finishes.
        /// </summary>
        private static IEnumerator RequestPODData(string apiEndpoint, string request, Response response) {
            response.err = string.Empty;
            response.json = string.Empty;
            response.isDone = false;

            // The request string is appended to apiEndpoint exactly as given, with no encoding
            // added here.
            WWW www = new WWW(apiEndpoint + request);

            yield return www;

            response.err = www.error;
            response.json = www.text;
            response.isDone = true;
        }

        private static IEnumerator RequestData(string apiEndpoint, RestRequest request, Response response) {
            response.err = string.Empty;
            response.json = string.Empty;
            response.isDone = false;

            // The whole RestRequest, both Auth and Requests, becomes one JSON string sent as the
            // form field jsondata. Passing a WWWForm makes WWW send a POST.
            string json = CreateJSONRequest(request);
            WWWForm postData = new WWWForm();
			postData.AddField("jsondata", json);

            WWW www = new WWW(apiEndpoint, postData);
			
            yield return www;
			
            response.err = www.error;
            response.json = www.text;
            response.isDone = true;
        }

        private static IEnumerator RequestDataWithCallback(string apiEndpoint, RestRequest request, Action<Response> callback) {
            Response response = new Response();
            response.err = string.Empty;
            response.json = string.Empty;
            response.isDone = false;

            string json = CreateJSONRequest(request);
            WWWForm postData = new WWWForm();
			postData.AddField("jsondata", json);

            WWW www = new WWW(apiEndpoint, postData);
			
            yield return www;
			
            response.err = www.error;
            response.json = www.text;
            response.isDone = true;
            
            callback(response);
        }
        
        private static string CreateJSONRequest(RestRequest requestParams) {
            return StringSerializationAPI.Serialize(typeof(RestRequest), requestParams);
        }
        
    }
}
