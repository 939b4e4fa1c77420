using System;
using UnityEngine;

namespace VallezaFramework
{
    public static class RuntimeGlobal
    {
        /// <summary>
        /// The device folder the program keeps its data in: the app's own folder
        /// (Application.persistentDataPath) for false, the device's documents folder for true.
        /// </summary>
        public static string GetDeviceStoragePath(bool isDocuments)
        {
            return isDocuments ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) : Application.persistentDataPath;
        }
    }
}
