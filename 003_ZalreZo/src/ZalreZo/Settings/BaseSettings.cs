/*
 * Gives settings stores a section-and-key read/write front end built on two abstract primitives,
 * ReadValue and WriteValue, which a subclass implements against the file named by FullFilename.
 * Each public overload ends in one of these two calls, wrapped in a catch that either swallows the
 * failure or rethrows it.
 */
using System;
namespace ZalreZo.Settings
{
    public abstract class BaseSettings
    {
        public int GetValueInt32(string pSectionName, string pKeyName)
        {
            // -1 is returned both when the key cannot be read and when its text is not a valid
            // Int32, so "abc" or "" both give -1, the same as a stored -1.
            int result = -1;
            try
            {
                // Passing false makes read failures throw, but the surrounding catch absorbs them
                // anyway.
                string value = GetValue(pSectionName, pKeyName, false);
                result = Int32.Parse(value);
            }
            catch
            {
            }
            return (result);
        }

        public string GetValue(string pSectionName, string pKeyName)
        {
            // The short form ignores read errors, so a failing ReadValue yields an empty string
            // instead of an exception.
            return (GetValue(pSectionName, pKeyName, true));
        }

        public string GetValue(string pSectionName, string pKeyName, bool pIgnoreErrors)
        {
            string value = string.Empty;
            try
            {
                value = ReadValue(pSectionName, pKeyName);
            }
            catch
            {
               if (!pIgnoreErrors)
               {
                   // A bare throw rethrows with the original stack trace.
                   throw;
               }
            }

            return (value);
        }

        public void SetValue(string pSectionName, string pKeyName, int pValue)
        {
            SetValue(pSectionName, pKeyName, pValue.ToString());
        }

        public void SetValue(string pSectionName, string pKeyName, string pValue)
        {
            // Like reads, the short form swallows any exception WriteValue raises.
            SetValue(pSectionName, pKeyName, pValue, true);
        }

        public void SetValue(string pSectionName, string pKeyName, string pValue, bool pIgnoreErrors)
        {
            try
            {
                WriteValue(pSectionName, pKeyName, pValue);
            }
            catch
            {
                if (!pIgnoreErrors)
                {
                    throw;
                }
            }
        }

        public abstract string ReadValue(string pSectionName, string pKey);

        public abstract void WriteValue(string pSectionName, string pKey, string pValue);

        public abstract string FullFilename
        {
            get;
            set;
        }
    }
}
