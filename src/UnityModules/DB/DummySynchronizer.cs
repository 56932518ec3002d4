/*
 * A Synchronizer that uses a fixed local file in place of a server. Load hands the file's text to
 * ProccessLoadedValues as version 1, and Save overwrites the file and reports success with version
 * 1.
 */
using UnityEngine;
using SimpleJSON;
using System.IO;
using UnityModules.Services;

namespace UnityModules.DB
{
	public class DummySynchronizer : Synchronizer {

		public override void Load() {
			// No file yet is reported below as a load error.
			string loadedString = File.Exists(@"D:\test.txt") ? File.ReadAllText(@"D:\test.txt") : null;
			if(loadedString == null){
				if(OnLoadError != null){
					OnLoadError(Error.ServiceNotAvailable);
				}
			}else{
				ProccessLoadedValues(loadedString, 1);
			}
		}

		public override void Save (string Value) {
			File.WriteAllText(@"D:\test.txt", Value);

			if(OnSaveSuccess != null){
				OnSaveSuccess(1);
			}
		}
	}
}
