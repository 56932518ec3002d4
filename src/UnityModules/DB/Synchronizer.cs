/*
 * Base for the server transports. The handlers are static fields shared by all instances, so
 * whichever subclass runs reports to the same listeners. ProccessLoadedValues parses a JSON object
 * of int, float, bool and string sections, wipes local data with DeleteAllKeys and writes each
 * value by key through the typed static setters. It then raises DataVersion and OnLoadSuccess.
 */
using UnityEngine;
using SimpleJSON;
using System;
using UnityEngine.Networking;
using UnityModules.Services;


namespace UnityModules.DB
{
    public abstract class Synchronizer
    {
        public delegate void SaveSuccess(int Ver);
        public delegate void SaveError(Error error);

        /// <summary>
        /// This is static and multicast; StorageItemsManager adds and removes its own handler here
        /// around each save.
        /// </summary>
        public static SaveSuccess OnSaveSuccess;
        public static SaveError OnSaveError;

        public delegate void LoadSuccess(int Ver);
        public delegate void LoadError(Error error);

        public static LoadSuccess OnLoadSuccess;
        public static LoadError OnLoadError;

        public abstract void Save(string Value);
        public abstract void Load();

        // *********************************************************************
        // * Public Interface *** *

        public void TriggerOnSaveError(Error error)
        {
            if (OnSaveError != null)
            {
                OnSaveError(error);
            }
        }
        public void ProccessLoadedValues(string loadedString, int Ver)
        {
            // A null string gives MissingData before any local data is touched.
            if (loadedString == null)
            {
                if (OnLoadError != null)
                {
                    OnLoadError(Error.MissingData);
                }
                return;
            }
            try
            {
                JSONNode ParsedData = JSON.Parse(loadedString);

                bool WrongDataPassed = false;
                // A null parse result also counts as missing data, and local keys are kept.
                if (ParsedData == null)
                {
                    if (OnLoadError != null)
                    {
                        OnLoadError(Error.MissingData);
                    }
                }
                else
                {
                    // Local values are deleted before the first section is read, so an unknown
                    // section or an exception later leaves only the sections written so far.
                    // Removing the items also resets their caches, so they read the new values.
                    StorageItemsManager.DeleteAllKeys();

                    foreach (string key in ParsedData.Keys)
                    {
                        JSONNode val = ParsedData[key];
                        if (key == "int")
                        {
                            foreach (string _key in val.Keys)
                            {
                                int _val = val[_key].AsInt;
                                IntStorageItem.Set(_key, _val);
                            }
                        }
                        else if (key == "float")
                        {
                            foreach (string _key in val.Keys)
                            {
                                float _val = val[_key].AsFloat;
                                FloatStorageItem.Set(_key, _val);
                            }
                        }
                        else if (key == "bool")
                        {
                            foreach (string _key in val.Keys)
                            {
                                bool _val = val[_key].AsBool;
                                BoolStorageItem.Set(_key, _val);
                            }
                        }
                        else if (key == "string")
                        {
                            foreach (string _key in val.Keys)
                            {
                                JSONNode _val = val[_key];
                                // The static StringStorageItem.Set writes straight to prefs and
                                // does not push to the string stack, so loaded strings are not
                                // queued to be sent back.
                                StringStorageItem.Set(_key, _val);
                            }
                        }
                        else
                        {
                            // Any top-level key other than the four type names stops the loop and
                            // raises WrongDataPassed, and the version update and OnLoadSuccess are
                            // skipped.
                            if (OnLoadError != null)
                            {
                                OnLoadError(Error.WrongDataPassed);
                            }
                            WrongDataPassed = true;
                            break;
                        }
                    }

                    if (!WrongDataPassed)
                    {
                        // The stored version becomes Ver + 1; e.g. a load at version 4 stores 5.
                        StorageItemsManager.DataVersion.Set(Ver + 1).Save();
                        if (OnLoadSuccess != null)
                        {
                            OnLoadSuccess(Ver);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                // Parse and conversion exceptions are logged with the raw text and reported as
                // WrongDataPassed. An exception thrown by an OnLoadSuccess listener also lands
                // here, after the version was already saved.
                Debug.Log(loadedString);
                Debug.LogWarning(e);
                if (OnLoadError != null)
                {
                    OnLoadError(Error.WrongDataPassed);
                }
                return;
            }
        }
    }
}
