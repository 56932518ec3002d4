/*
 * A lazy singleton. The first Instance access instantiates the UnityModules prefab from Resources,
 * keeps it across scene loads and caches the component found in it; a missing prefab gives null.
 * IsFirstRun decides once per instance by checking for the had_run key, and writes that key on the
 * first run.
 */
using UnityEngine;
using UnityModules.DB;

namespace UnityModules
{
    public class UnityModulesManager : MonoBehaviour {

		bool _IsFirstRun;
		bool _IsFirstRunChecked;

		private static UnityModulesManager _Instance;

		public static UnityModulesManager Instance{
			get { 
                if (_Instance == null) { 
                    GameObject g = Instantiate(Resources.Load("UnityModules")) as GameObject ;
                    if (g == null){
                        return null;
                    }
                    DontDestroyOnLoad(g);
                    _Instance = g.GetComponentInChildren<UnityModulesManager>();

                    return _Instance;
                }else{
                    return _Instance;
                }
			}
			set{ 
				_Instance = value; 
			}
		}

		public bool IsFirstRun(){
			if(_IsFirstRunChecked){
				return _IsFirstRun;
			}
			_IsFirstRunChecked = true;
			BoolStorageItem HadRun = new BoolStorageItem("had_run");
			_IsFirstRun = !HadRun.IsPreviouslyStored();

			if(_IsFirstRun){
				HadRun.Set(true);
				HadRun.Save();
				return true;
			}else{
				return false;
			}
		}
	}
}
