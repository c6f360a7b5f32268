/*
 * Orders Camera objects alphabetically by Name, using the current culture's string comparison
 * rules.
 */
using System;
using System.Collections.Generic;



namespace go1984Mobile
{
    public class AscendingCameraComparer : IComparer<Camera>
    {

        public int Compare(Camera c1, Camera c2)
        {
            return string.Compare(c1.Name, c2.Name, StringComparison.CurrentCulture);
        }
    }
}
