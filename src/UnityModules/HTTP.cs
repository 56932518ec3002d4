/*
 * Runs a form POST on the UnityModulesManager coroutine host and turns the reply into a typed
 * result. A network failure becomes InternetConnection when no response code came back and
 * ServiceNotAvailable otherwise. Other replies are parsed with JsonUtility into T, whose own error
 * fields are mapped to Services.Error values. For POST, the callback gets one result per request,
 * even when parsing fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityModules.Services;

namespace UnityModules{
	public class HTTP {
		public delegate void ProcessserverApiCallback<in TResult> (TResult result) where TResult : result; 
		public static void sendToRemoteURL<T>(SendMethods type, string url, Dictionary<string, string> parameters , ProcessserverApiCallback<T> resultCallback) where T : result, new(){
			// This needs the manager instance, which may be created from Resources on first use;
			// the coroutine runs on it, and it is kept across scene loads.
			UnityModulesManager.Instance.StartCoroutine(getRemoteValues<T>(type, url, parameters, resultCallback));
		}
		static IEnumerator getRemoteValues<T>(SendMethods type, string url, Dictionary<string, string> parameters, ProcessserverApiCallback<T> resultCallback ) where T : result, new()  {
			if(type == SendMethods.POST){
				WWWForm form = new WWWForm();
				form.AddField("a", "b");
				foreach(KeyValuePair<string, string> kvp in parameters)
				{
					// Entries with null values are left out of the form, and the rest are sent as
					// strings.
					if(kvp.Value == null)
						continue;
					
					form.AddField(kvp.Key + "", kvp.Value + "");
				}

				using(var myWr = UnityWebRequest.Post (url, form)){
					yield return myWr.Send();

					DownloadHandler dh = myWr.downloadHandler;

					T response = new T ();

					// Responses with code 400 or 406 skip this branch and go to the parsing branch
					// below, like a normal reply.
					if(myWr.isNetworkError && myWr.responseCode != 400 && myWr.responseCode != 406){
						Debug.LogError(myWr.responseCode + ": " + myWr.error +"\n"+url);
						Services.Error error;
						if (myWr.responseCode == 0) {
							error = Services.Error.InternetConnection;
						} else {
							error = Services.Error.ServiceNotAvailable;
						}
						response = new T ();
						response.isError = true;
						response.Error = error;
						response.ErrorDescription = myWr.error;
					}else{
						string ResponseString = string.Empty;
						try{
							ResponseString = dh.text;
							response = JsonUtility.FromJson<T>(ResponseString);
							if(response != null){
								// Handle Errors
								if(response.isError){
									// Any other ErrorType keeps the Error value that JsonUtility
									// produced.
									if(response.ErrorType == "missing"){
										response.Error = Services.Error.MissingData;
									}else if(response.ErrorType == "wrong" && response.ErrorParameter == "Token"){
										response.Error = Services.Error.InvalidToken;
									}else if(response.ErrorType == "wrong"){
										response.Error = Services.Error.WrongDataPassed;
									}
								}
							}else{
								response = new T();
								response.isError = true;
								response.Error = Services.Error.ServiceNotAvailable;
								response.ErrorDescription = ResponseString;
							}
						}catch(System.Exception e){
							Debug.LogWarning (ResponseString + "\n" + e);
							response = new T();
							response.isError = true;
							response.Error = Services.Error.ServiceNotAvailable;
							response.ErrorDescription = e.Message;
						}
					}
					// DynamicInvoke calls the delegate through reflection, with the response as
					// its only argument.
					resultCallback.DynamicInvoke(response);// This is the end
				}
			}
		}
	}
}
