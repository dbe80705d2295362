/*
 * Turns a heading in degrees into one of sixteen compass point names, held in a shared array that
 * can be replaced with localized text.
 */
using System;

using System.IO.IsolatedStorage;


namespace MyTrax.Model
{
    public static class CoordUtil
    {
        public static string[] CourseNames = new string[] { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };
        public static string DegreeToDirectionText(double degree)
        {   
            // Negative headings are shifted by 360, then each name covers a 22.5-degree sector
            // centred on its point; 350 rounds to 16, which wraps to 0, so it reads "N".
            int index = (int)Math.Round((degree < 0 ? 360 + degree : degree) / 22.5);
            if (index > 15) index = 0;
            return CourseNames[index]; 
        }

        /// <summary>
        /// Overwrites the shared array in place with resource strings, so DegreeToDirectionText
        /// returns localized names only after this has run.
        /// </summary>
        public static void InitializeDegreeNames()
        {
            CourseNames[0] = MyTrax.AppResources.String_Compass_N;
            CourseNames[1] = MyTrax.AppResources.String_Compass_NNE;
            CourseNames[2] = MyTrax.AppResources.String_Compass_NE;
            CourseNames[3] = MyTrax.AppResources.String_Compass_ENE;
            CourseNames[4] = MyTrax.AppResources.String_Compass_E;
            CourseNames[5] = MyTrax.AppResources.String_Compass_ESE;
            CourseNames[6] = MyTrax.AppResources.String_Compass_SE;
            CourseNames[7] = MyTrax.AppResources.String_Compass_SSE;
            CourseNames[8] = MyTrax.AppResources.String_Compass_S;
            CourseNames[9] = MyTrax.AppResources.String_Compass_SSW;
            CourseNames[10] = MyTrax.AppResources.String_Compass_SW;
            CourseNames[11] = MyTrax.AppResources.String_Compass_WSW;
            CourseNames[12] = MyTrax.AppResources.String_Compass_W;
            CourseNames[13] = MyTrax.AppResources.String_Compass_WNW;
            CourseNames[14] = MyTrax.AppResources.String_Compass_NW;
            CourseNames[15] = MyTrax.AppResources.String_Compass_NNW;
 
        }
    }

    

}
