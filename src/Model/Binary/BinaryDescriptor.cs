using System;

namespace MyTrax.Model.Binary
{
    /// <summary>
    /// Header of the binary map file: element counts, table offsets and format tags. A new instance
    /// has zero counts and offsets, an empty file name, and the default format, version, method and
    /// precision.
    /// </summary>
    public class BinaryDescriptor 
    {
        /// <summary>
        /// Coordinates are scaled by this value. At 10^7 one stored unit is 0.0000001, so 521234567
        /// / 10^7 = 52.1234567.
        /// </summary>
        const double DefaultNodePrecision = 10000000;
        /// <summary>
        /// Format and method are four-character tags. The version is kept as text, not as a number.
        /// </summary>
        const string DefaultFormat = "OONB";
        const string DefaultVersion = "1.00";
        const string DefaultMethod = "LCKN";

        /// <summary>
        /// Size of the longest string used for tag keys
        /// </summary>
        public int MaxKeyNameID { get; set; }

        /// <summary>
        /// Size of the longest string used for tag values
        /// </summary>
        public int MaxValueNameID { get; set; }


        /// <summary>
        /// Filename of the original file 
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Format of the binary file
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Version of the binary file format
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Method used for file compression
        /// </summary>
        public string Method { get; set; }


        /// <summary>
        /// Precision of the coordinates, typical value is 10^7
        /// </summary>
        public double NodePrecision { get; set; }

        /// <summary>
        /// Number of nodes in the file
        /// </summary>
        public long NodeCount { get; set; }

        /// <summary>
        /// Number of ways in the file
        /// </summary>
        public long WayCount { get; set; }

        /// <summary>
        /// Number of relations in the file
        /// </summary>
        public long RelationCount { get; set; }


        /// <summary>
        /// Offset of the table containing the key names 
        /// </summary>
        public long KeyNamesOffset { get; set; }

        /// <summary>
        /// Offset of the table containing the value names 
        /// </summary>
        public long ValueNamesOffset { get; set; }

        /// <summary>
        /// Offset of the table containing the node coordinates
        /// </summary>
        public long NodeOffset { get; set; }
        
        /// <summary>
        /// Offset of the table containing the way content
        /// </summary>
        public long WayOffset { get; set; }
        
        /// <summary>
        /// Offset of the table containing the relation content
        /// </summary>
        public long RelationOffset { get; set; }


     

        /// <summary>
        /// Offsets stay 0 until they are set, so on a default descriptor every table offset points
        /// at the start of the file.
        /// </summary>
        public BinaryDescriptor()
        {
            MaxKeyNameID = 0;
            MaxValueNameID = 0;
            FileName = String.Empty;
            NodeCount = 0;
            WayCount = 0;
            RelationCount = 0;
            KeyNamesOffset = 0;
            ValueNamesOffset = 0;
            NodeOffset = 0;
            WayOffset = 0;
            RelationOffset = 0;
            NodePrecision = DefaultNodePrecision;
            Format = DefaultFormat;
            Version = DefaultVersion;
            Method = DefaultMethod;
        }
         
    }
}
