/*
 * Small helpers: a Unix timestamp in whole seconds, with the fraction cut off, plus fixed OS and
 * language codes that do not query the device.
 */
using UnityEngine;
using System;

namespace UnityModules{
	static public class Utility {

		public static int GetTimeStamp(){
            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return (int) (System.DateTime.UtcNow - epochStart).TotalSeconds;
		}

		public static string GetOSName(){
            return "android";
        }

		public static string GetCurrentLanguageCode(){
            return "en";
		}
	}
}
