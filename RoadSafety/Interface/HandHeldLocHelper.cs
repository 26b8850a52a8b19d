/*
 * Builds the full path of a file inside the app's local application-data folder, and asks the
 * system to create that folder if it is missing.
 */
using System;
using System.IO;

namespace RoadSafety.Interface
{
    public class HandHeldLocHelper : IHandHeldLocHelper
    {
        public string GetLocalFilePath(string filename)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            return Path.Combine(path, filename);
        }
    }
}
