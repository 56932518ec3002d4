/*
 * A server-backed Synchronizer. Load and Save send requests through API and pass the results to
 * the shared static handlers. Save sends the locally stored DataVersion with the payload, and a
 * successful load goes through ProccessLoadedValues with the server's version.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.Networking;
using UnityModules.Services;

namespace UnityModules.DB
{
	public class WWWSynchronizer : Synchronizer {

		public override void Load() {
			SynchronizerLoadRequest serverRequest = new SynchronizerLoadRequest();
			API.SynchronizerLoad( serverRequest, onLoadResult );
		}
		void onLoadResult( SynchronizerLoadResult result )
		{
			// A failed load skips ProccessLoadedValues, so local data stays as it is.
			if(result.isError){
				if(OnLoadError != null){
					OnLoadError(result.Error);
				}
				return;
			}

			// Processing Loaded Values
			ProccessLoadedValues (result.Value, result.Ver);
        }
		public override void Save (string Value) {
			SynchronizerSaveRequest serverRequest = new SynchronizerSaveRequest(){
				Value = Value,
				Ver = StorageItemsManager.DataVersion.Get()
			};
			API.SynchronizerSave(serverRequest, onSaveResult);
		}
		void onSaveResult( SynchronizerSaveResult result )
		{
			if(result.isError){
				if(OnSaveError != null){
					OnSaveError(result.Error);
				}
				return;
			}

			if(OnSaveSuccess != null){
				OnSaveSuccess(result.Ver);
			}
		}
	}
}
