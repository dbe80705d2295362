/*
 * Reads a mapsforge binary map file on demand. Load opens the stream and ReadMetaData parses the
 * header into the MapVectorFile, including the tag tables, the bounding box and the zoom interval
 * of each sub-file. ReadMapData picks the sub-file for a tile's zoom level and lets
 * QueryCalculations work out the block rectangle. ProcessBlocks then looks up each block in the
 * index cache, seeks to it and decodes its POIs and then its ways. All decoding shares one stream
 * position, the scratch byte buffers and the per-block tile origin, so a successful Load must come
 * first and one instance must not decode on two threads at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;
using MyTrax.Model.MapVector.Types;
using MyTrax.Model.MapVector.Util;
using MyTrax.Model.MapVector.Rule;

namespace MyTrax.Model.MapVector
{
    /// <summary>
    /// Lazy vector-map reader (.map files as of the OpenStreetMaps project)
    /// </summary>
    public class MapVectorFileReader
    {
        /// <summary>
        /// In debug files a 16-byte signature sits in front of each sub-file's index, so
        /// ReadMetaData moves IndexStartAddress past it.
        /// </summary>
        private const byte SIGNATURE_LENGTH_INDEX = 16;
        private const long SIGNATURE_LENGTH_BLOCK = 32;
        /// <summary>
        /// An index entry's low 39 bits give the block's offset from the sub-file start, and bit 39
        /// marks a block that is all water.
        /// </summary>
        private const long BITMASK_INDEX_OFFSET = 0x7FFFFFFFFFL;
        private const long BITMASK_INDEX_WATER = 0x8000000000L;
        private const int POI_FEATURE_ELEVATION = 0x20;
        private const int POI_FEATURE_HOUSE_NUMBER = 0x40;
        private const int POI_FEATURE_NAME = 0x80;
        /// <summary>
        /// The POI layer byte holds the layer in its upper nibble and the tag count (0 to 15) in
        /// its lower nibble; the way masks below split their byte the same way.
        /// </summary>
        private const int POI_LAYER_BITMASK = 0xF0;
        private const int POI_LAYER_SHIFT = 4;
        private const int POI_NUMBER_OF_TAGS_BITMASK = 0xF;
        private const string TAG_KEY_ELE = "ele";
        private const string TAG_KEY_HOUSE_NUMBER = "addr:housenumber";
        private const string TAG_KEY_NAME = "name";
        private const string TAG_KEY_REF = "ref";
        private const int WAY_FEATURE_DATA_BLOCKS_BYTE = 0x8;
        private const int WAY_FEATURE_DOUBLE_DELTA_ENCODING = 0x4;
        private const int WAY_FEATURE_HOUSE_NUMBER = 0x40;
        private const int WAY_FEATURE_LABEL_POSITION = 0x10;
        private const int WAY_FEATURE_NAME = 0x80;
        private const int WAY_FEATURE_REF = 0x20;
        private const int WAY_LAYER_BITMASK = 0xF0;
        private const int WAY_LAYER_SHIFT = 4;
        private const int WAY_NUMBER_OF_TAGS_BITMASK = 0xF;
        /// <summary>
        /// Sanity limits: a way segment with more nodes, or a zoom table with a larger cumulative
        /// count, makes the block be rejected.
        /// </summary>
        private const int MAXIMUM_WAY_NODES_SEQUENCE_LENGTH = 8192;
        private const int MAXIMUM_ZOOM_TABLE_OBJECTS = 65536;
        private const long READ_BUFFER_SIZE = 100000;

        /// <summary>
        /// Set from header flag 0x80; when true, signature strings come before the index, each
        /// block, each POI and each way, and must be read past.
        /// </summary>
        protected bool isDebug;

        /// <summary>
        /// Created on the first ReadMapData and kept, so index entries cached for earlier tiles are
        /// reused.
        /// </summary>
        protected IndexCache databaseIndexCache;
        protected Stream MapDataFileStream;
        protected MapVectorFile MapDataFileInfo;
        private System.Diagnostics.Stopwatch stp = new System.Diagnostics.Stopwatch();

        /// <summary>
        /// Scratch buffer for the header magic and GetString; GetString swaps in a larger array
        /// when a string doesn't fit.
        /// </summary>
        protected byte[] buf = new byte[1024];
        /// <summary>
        /// Fixed buffers for the big-endian integer readers, overwritten on every call.
        /// </summary>
        protected byte[] b16 = new byte[2];
        protected byte[] b32 = new byte[4];
        protected byte[] b64 = new byte[8];
        private byte[] BlockBuffer = new byte[READ_BUFFER_SIZE];

        /// <summary>
        /// Origin of the block currently being decoded, in degrees; POI, way node and label
        /// coordinates are read as microdegree offsets from it.
        /// </summary>
        private double tileLatitude;
        private double tileLongitude;

        /// <summary>
        /// When both this flag and RuleLookupReduction are set, ways whose tag IDs have no rule at
        /// the query zoom are skipped without decoding their nodes.
        /// </summary>
        public bool UseRuleReduction = true;
        public RuleLookup RuleLookupReduction;

        public MapVectorFileReader()
        {
            databaseIndexCache = null;
        }

        /// <summary>
        /// Load mapfile for read-operations
        /// </summary>
        /// <param name="mvf">map file whose file-path is in isolated storage</param>
        /// <returns></returns>
        public bool Load(MapVectorFile mvf)
        {
            if (mvf == null) return false;
            try
            {
                MapDataFileStream = null;
                // A file missing from isolated storage leaves MapDataFileStream null, so the
                // method falls through and returns false.
                IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();
                if (isoFile.FileExists(mvf.FileName))
                {
                    IsolatedStorageFileStream stream = new IsolatedStorageFileStream(mvf.FileName, System.IO.FileMode.Open, isoFile);
                    if (stream != null)
                    {
                        // The header is parsed before the stream is kept, so MapDataFileStream
                        // only points at a file whose header was accepted.
                        if (!ReadMetaData(mvf, stream))
                        {
                            return false;
                        }
                        MapDataFileStream = stream;
                    }
                }
                if (MapDataFileStream != null)
                {
                    MapDataFileInfo = mvf;
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Load mapfile for read-operations (from stream)
        /// </summary>
        /// <param name="in_stream">stream</param>
        /// <returns></returns>
        public bool Load(Stream in_stream, MapVectorFile mvf)
        {
            // Unlike the isolated-storage overload, the stream and file info are stored before the
            // header is parsed, so they stay set even when this returns false.
            if (mvf == null || in_stream == null) return false;
            MapDataFileStream = in_stream;
            MapDataFileInfo = mvf;                
            return ReadMetaData(mvf, MapDataFileStream);
        }

        /// <summary>
        /// Close mapfile
        /// </summary>
        public void Close()
        {
            if (MapDataFileStream != null)
            {
                MapDataFileStream.Close();
            }
        }

        #region Read Meta-Data

        /// <summary>
        /// read meta-data from mapfile (header)
        /// </summary>
        /// <param name="mvf"></param>
        /// <param name="isfs"></param>
        /// <returns></returns>
        protected bool ReadMetaData(MapVectorFile mvf, Stream isfs)
        {
            try
            {
                // The header collections are replaced, so calling this again for the same file
                // doesn't add to old tag or sub-file lists.
                mvf.MetaData = new MetaData();
                mvf.SubFiles = new System.Collections.Generic.List<SubFile>();
                mvf.SubFilesByZoom = new System.Collections.Generic.List<SubFile>();
                // The first 20 bytes are the magic text; buf[20] is left as a terminator but only
                // 20 bytes are decoded.
                if (isfs.Read(buf, 0, 20) == 20)
                {
                    buf[20] = 0;
                    mvf.MetaData.MagicByte = Encoding.UTF8.GetString(buf, 0, 20);
                }
                if (!mvf.MetaData.MagicByte.Equals("mapsforge binary OSM"))
                {
                    return false;
                }
                // Header integers are big-endian, read through GetUInt32/GetUInt64.
                mvf.MetaData.HeaderSize = GetUInt32(isfs);
                mvf.MetaData.FileVersion = GetUInt32(isfs);
                mvf.MetaData.FileSize = GetUInt64(isfs);
                mvf.MetaData.DateOfCreation = GetDateTime(isfs);
                // The file stores min latitude, min longitude, max latitude, max longitude as
                // microdegrees; C# evaluates arguments left to right, so the two inline reads
                // yield max latitude then max longitude and Set receives (minLat, maxLat, minLon,
                // maxLon). Example: 52500000 becomes 52.5.
                int minLat = GetInt32(isfs), minLon = GetInt32(isfs);
                mvf.MetaData.BoundingBox.Set(minLat * 0.000001, GetInt32(isfs) * 0.000001, minLon * 0.000001, GetInt32(isfs) * 0.000001);
                mvf.MetaData.TileSize = GetUInt16(isfs);
                mvf.MetaData.Projection = GetString(isfs);
                mvf.MetaData.Flags = (byte)isfs.ReadByte();
                isDebug = ((mvf.MetaData.Flags & 0x80) == 0x80);
                // Optional fields follow only when their flag bit is set, in the fixed order 0x40,
                // 0x20, 0x10, 0x08, 0x04; skipping one would misalign every later read.
                if ((mvf.MetaData.Flags & 0x40) == 0x40)
                {
                    // Latitude comes first in the file but is passed as the second argument.
                    int startLat = GetInt32(isfs);
                    mvf.MetaData.MapStartPosition.Set(GetInt32(isfs) * 0.000001, startLat * 0.000001);
                }
                if ((mvf.MetaData.Flags & 0x20) == 0x20)
                {
                    mvf.MetaData.StartZoomLevel = (byte)isfs.ReadByte();
                }
                if ((mvf.MetaData.Flags & 0x10) == 0x10)
                {
                    mvf.MetaData.Language = GetString(isfs);
                }
                if ((mvf.MetaData.Flags & 0x08) == 0x08)
                {
                    mvf.MetaData.Comment = GetString(isfs);
                }
                if ((mvf.MetaData.Flags & 0x04) == 0x04)
                {
                    mvf.MetaData.CreatedBy = GetString(isfs);
                }
                // Each list's position is the tag ID that ProcessPOIs and ProcessWays look up, so
                // the order must be kept.
                int numberOfPoiTags = GetUInt16(isfs);
                for (int i = 0; i < numberOfPoiTags; i++)
                {
                    mvf.MetaData.POITags.Add(GetString(isfs));
                }
                // The same counter variable is reused for the way tag count.
                numberOfPoiTags = GetUInt16(isfs);
                for (int i = 0; i < numberOfPoiTags; i++)
                {
                    mvf.MetaData.WayTags.Add(GetString(isfs));
                }
                mvf.MetaData.ZoomLevelCount = (byte)isfs.ReadByte();
                for (int i = 0; i < mvf.MetaData.ZoomLevelCount; i++)
                {
                    SubFile subFile = new SubFile();
                    subFile.BaseZoomLevel = (byte)isfs.ReadByte();
                    subFile.MinimalZoomLevel = (byte)isfs.ReadByte();
                    subFile.MaximalZoomLevel = (byte)isfs.ReadByte();
                    // An inverted zoom interval makes the whole header invalid.
                    if (subFile.MinimalZoomLevel > subFile.MaximalZoomLevel)
                    {
                        return false;
                    }
                    // SubFileStartPosition is an absolute file offset; block offsets from the
                    // index are added to it.
                    subFile.SubFileStartPosition = (long)GetUInt64(isfs);
                    subFile.SubFileSize = (long)GetUInt64(isfs);
                    subFile.IndexStartAddress = subFile.SubFileStartPosition;
                    if (isDebug) subFile.IndexStartAddress += SIGNATURE_LENGTH_INDEX;


                    subFile.CalculateTileBoundaries(mvf.MetaData.BoundingBox);
                    mvf.SubFiles.Add(subFile);
                    // One entry is appended per zoom level the sub-file covers; ReadMapData
                    // indexes this list by zoom, which lines up only when the intervals run upward
                    // from zoom 0 without gaps in the order listed. Example: intervals 0–7 and
                    // 8–21 give 22 entries.
                    for (int j = subFile.MinimalZoomLevel; j <= subFile.MaximalZoomLevel; j++)
                    {
                        mvf.SubFilesByZoom.Add(subFile);
                    }
                }
                // A file with no zoom levels can't serve any tile.
                if (mvf.SubFilesByZoom.Count == 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception) { }
            return false;
        }
        #endregion

        #region Read Map Bundle

        /// <summary>
        /// Returns the POIs and ways of every block under the tile, or null when ProcessBlocks
        /// finds a corrupt index.
        /// </summary>
        public MapReadResult ReadMapData(Tile tile)
        {
            stp.Restart();
            QueryParameter queryParameters = new QueryParameter();
            if (databaseIndexCache == null)
            {
                databaseIndexCache = new IndexCache();
            }
            // The cache reads index entries from this same stream, which moves its position;
            // ProcessBlocks therefore seeks before each block.
            databaseIndexCache.RandomAccessFile = MapDataFileStream;
            queryParameters.queryZoomLevel = tile.zoomLevel;
            // Zoom levels beyond the file are clamped to the last entry; with 22 entries a zoom-25
            // tile is read at zoom 21.
            if (queryParameters.queryZoomLevel >= MapDataFileInfo.SubFilesByZoom.Count)
            {
                queryParameters.queryZoomLevel = (MapDataFileInfo.SubFilesByZoom.Count - 1);
            }
            SubFile subFileParameter = MapDataFileInfo.SubFilesByZoom[queryParameters.queryZoomLevel];
            // Fills queryParameters with the base tiles and then the block rectangle and tile
            // bitmask that ProcessBlocks and ProcessWays use.
            QueryCalculations.CalculateBaseTiles(queryParameters, tile, subFileParameter);

            QueryCalculations.CalculateBlocks(queryParameters, subFileParameter);

            return ProcessBlocks(queryParameters, subFileParameter);
        }
        #endregion

        #region Process Blocks

        /// <summary>
        /// Walks the block rectangle row by row and gathers each block's bundle; a corrupt index
        /// aborts the whole read with null.
        /// </summary>
        protected MapReadResult ProcessBlocks(QueryParameter queryParameters, SubFile subFileParameter)
        {
            // phwWater stays true only while every visited block has its water bit set, and
            // hadWater records that at least one block was visited, so IsWater is set only for a
            // non-empty rectangle that is all water.
            bool phwWater = true;
            bool hadWater = false;
            MapReadResult mrr = new MapReadResult();

            for (long ty = queryParameters.fromBlockY; ty <= queryParameters.toBlockY; ty++)
            {
                for (long tx = queryParameters.fromBlockX; tx <= queryParameters.toBlockX; tx++)
                {
                    // Blocks are numbered row-major across the sub-file; with BlocksWidth 10,
                    // block (tx 3, ty 2) is number 23.
                    long blockNumber = ty * subFileParameter.BlocksWidth + tx;
                    long currentBlockPointer = databaseIndexCache.getIndexEntry(subFileParameter, blockNumber);
                    if (phwWater)
                    {
                        phwWater &= ((currentBlockPointer & BITMASK_INDEX_WATER) != 0);
                        hadWater = true;
                    }
                    long currentBlockIndexEntry = currentBlockPointer & BITMASK_INDEX_OFFSET;
                    long nextBlockIndexEntry = 0;
                    // The last block has no following index entry, so it ends at the sub-file
                    // size.
                    if (blockNumber + 1 == subFileParameter.BlocksCount)
                    {
                        nextBlockIndexEntry = subFileParameter.SubFileSize;
                    }
                    else
                    {
                        nextBlockIndexEntry = databaseIndexCache.getIndexEntry(subFileParameter, blockNumber + 1) & BITMASK_INDEX_OFFSET;
                        if (nextBlockIndexEntry > subFileParameter.SubFileSize)
                        {
                            return null;
                        }
                    }
                    // Block size is the gap between consecutive offsets; entries 1000 and 1450
                    // give a 450-byte block.
                    int currentBlockSize = (int)(nextBlockIndexEntry - currentBlockIndexEntry);
                    if (currentBlockSize < 0)
                    {
                        return null;
                    }
                    // Empty blocks are not read, but they still count toward the water check
                    // above.
                    if (currentBlockSize != 0)
                    {
                        MapDataFileStream.Seek(subFileParameter.SubFileStartPosition + currentBlockIndexEntry, System.IO.SeekOrigin.Begin);
                        // The block's tile coordinates at the sub-file's base zoom give the origin
                        // that all coordinates in this block are relative to.
                        tileLatitude = MercatorProjection.tileYToLatitude(subFileParameter.BoundaryTileTop + ty, subFileParameter.BaseZoomLevel);
                        tileLongitude = MercatorProjection.tileXToLongitude(subFileParameter.BoundaryTileLeft + tx, subFileParameter.BaseZoomLevel);
                        // A failure inside one block drops only that block; the blocks already
                        // added stay in the result.
                        try
                        {
                            PoiWayBundle pwb = ProcessBlock(queryParameters, subFileParameter);
                            mrr.Add(pwb);
                        }
                        catch (Exception)
                        {
                            // we want to display all the data we were able to process, so do not break.
                        }
                    }
                }
            }
            if (phwWater)
            {
                if (hadWater)
                {
                    mrr.IsWater = true;
                }
            }
            return mrr;
        }

        /// <summary>
        /// Decodes one block starting at the current stream position: optional signature, zoom
        /// table, offset of the first way, the POIs, then the ways.
        /// </summary>
        private PoiWayBundle ProcessBlock(QueryParameter queryParameters, SubFile subFileParameter)
        {
            if (!ProcessBlockSignature())
            {
                return null;
            }
            int[,] zoomTable = ReadZoomTable(subFileParameter);
            if (zoomTable == null)
            {
                return null;
            }
            // Row of the zoom table for the query zoom; with MinimalZoomLevel 12 and query zoom 14
            // this is row 2.
            int zoomTableRow = queryParameters.queryZoomLevel - subFileParameter.MinimalZoomLevel;
            if (zoomTableRow < 0 || zoomTableRow >= zoomTable.GetLength(0))
            {
                return null;
            }
            // The counts are cumulative, so the row covers all objects for this and lower zooms of
            // the sub-file.
            int pois = zoomTable[zoomTableRow, 0];
            int ways = zoomTable[zoomTableRow, 1];
            // The offset is relative to the position just after it was read, hence adding the
            // current position.
            long firstWayOffset = VbeUInt.GetAsUInt32(MapDataFileStream);
            firstWayOffset += MapDataFileStream.Position;
            List<PointOfInterest> pointOfInterests = ProcessPOIs(pois);
            if (pointOfInterests == null)
            {
                return null;
            }
            // Seeking to the first way skips the POIs that belong only to higher zoom rows.
            MapDataFileStream.Seek(firstWayOffset, SeekOrigin.Begin);
            List<Way> ways2 = ProcessWays(queryParameters, ways);
            if (ways2 == null)
            {
                return null;
            }

            PoiWayBundle pwb = new PoiWayBundle(pointOfInterests, ways2);
            return pwb;
        }

        private List<Way> ProcessWays(QueryParameter queryParameters, int numberOfWays)
        {
            List<Way> ways = new List<Way>();
            List<string> wayTags = MapDataFileInfo.MetaData.WayTags;
            byte layer;
            // Counts down through the number of ways the zoom table allows.
            for (int wayCounter = numberOfWays; wayCounter != 0; --wayCounter)
            {
                string signatureWay;
                if (isDebug)
                {
                    signatureWay = GetString(MapDataFileStream);
                    if (!signatureWay.StartsWith("---WayStart"))
                    {
                        return null;
                    }
                }
                // The size counts the bytes after this field, which lets a way be skipped without
                // decoding it.
                int wayDataSize = (int)VbeUInt.GetAsUInt32(MapDataFileStream);
                if (wayDataSize < 0)
                {
                    return null;
                }
                long wayDataStartCurrent = MapDataFileStream.Position;
                // 16-bit bitmap of the sub-tiles the way touches; if it shares no bit with the
                // query mask the rest is skipped, minus the 2 bitmap bytes already read.
                int wayTileBitmap = GetUInt16(MapDataFileStream);
                if (queryParameters.useTileBitmask && (queryParameters.queryTileBitmask & wayTileBitmap) == 0)
                {
                    //skip the entire way
                    MapDataFileStream.Seek(wayDataSize - 2, System.IO.SeekOrigin.Current);
                    continue;
                }
                // read the way layer and the number of way tags
                byte wayLayerTags = (byte)MapDataFileStream.ReadByte();
                layer = (byte)((wayLayerTags & WAY_LAYER_BITMASK) >> WAY_LAYER_SHIFT);
                byte numberOfWayTags = (byte)(wayLayerTags & WAY_NUMBER_OF_TAGS_BITMASK);
                List<string> wayTagsToRender = new List<string>();
                List<int> wayTagIDs = new List<int>();
                for (byte tagCounter = numberOfWayTags; tagCounter != 0; --tagCounter)
                {
                    int wayTagID = (int)VbeUInt.GetAsUInt32(MapDataFileStream);
                    // A tag ID outside the header's way-tag list ends the block, keeping the ways
                    // already decoded.
                    if (wayTagID < 0 || wayTagID >= wayTags.Count)
                    {
                        return ways;
                    }
                    wayTagsToRender.Add(wayTags[wayTagID]);
                    wayTagIDs.Add(wayTagID);
                }
                if (UseRuleReduction && RuleLookupReduction != null)
                {
                    if (!RuleLookupReduction.HasRule(RuleEntity.Way, wayTagIDs, queryParameters.queryZoomLevel))
                    {
                        // Skips the rest of the way: its size minus the bytes consumed since the
                        // size field, e.g. size 120 with 5 consumed seeks 115 bytes ahead.
                        MapDataFileStream.Seek(wayDataSize - (MapDataFileStream.Position - wayDataStartCurrent), System.IO.SeekOrigin.Current);
                        continue;
                    }
                }
                // read the way feature byte
                byte wayFeatureByte = (byte)MapDataFileStream.ReadByte();
                // Each feature bit announces an optional field; the fields are read below in the
                // order name, house number, reference, label position, data block count.
                bool featureName = ((wayFeatureByte & WAY_FEATURE_NAME) != 0);
                bool featureHouseNumber = ((wayFeatureByte & WAY_FEATURE_HOUSE_NUMBER) != 0);
                bool featureReference = ((wayFeatureByte & WAY_FEATURE_REF) != 0);
                bool featureLabelPosition = ((wayFeatureByte & WAY_FEATURE_LABEL_POSITION) != 0);
                bool featureWayDataBlocksByte = ((wayFeatureByte & WAY_FEATURE_DATA_BLOCKS_BYTE) != 0);
                bool featureWayDoubleDeltaEncoding = ((wayFeatureByte & WAY_FEATURE_DOUBLE_DELTA_ENCODING) != 0);


                // Optional strings are added to the render tags as key=value text, not as tag IDs.
                string nameString;
                if (featureName)
                {
                    nameString = GetString(MapDataFileStream);
                    wayTagsToRender.Add(string.Format("{0}={1}", TAG_KEY_NAME, nameString));
                }
                string houseNumber;
                if (featureHouseNumber)
                {
                    houseNumber = GetString(MapDataFileStream);
                    wayTagsToRender.Add(string.Format("{0}={1}", TAG_KEY_HOUSE_NUMBER, houseNumber));
                }
                string reference;
                if (featureReference)
                {
                    reference = GetString(MapDataFileStream);
                    wayTagsToRender.Add(string.Format("{0}={1}", TAG_KEY_REF, reference));
                }
                PointD labelPosition = readOptionalLabelPosition(featureLabelPosition);
                int wayDataBlocks = readOptionalWayDataBlocksByte(featureWayDataBlocksByte);
                // A data block count below one is treated as a corrupt way and rejects the whole
                // block.
                if (wayDataBlocks < 1)
                {
                    return null;
                }
                // Each data block becomes its own Way sharing the same layer, tags and label
                // position.
                for (int wayDataBlockNumber = 0; wayDataBlockNumber < wayDataBlocks; ++wayDataBlockNumber)
                {
                    PointD[][] wayNodes = processWayDataBlock(featureWayDoubleDeltaEncoding);
                    if (wayNodes == null)
                    {
                        return null;
                    }
                    ways.Add(new Way(layer, wayTagsToRender, wayTagIDs, wayNodes, labelPosition));
                }
            }
            return ways;
        }

        /// <summary>
        /// Reads a segment count and then each segment's nodes; null rejects the block.
        /// </summary>
        private PointD[][] processWayDataBlock(bool doubleDeltaEncoding)
        {
            int numWaySegments = (int)VbeUInt.GetAsUInt32(MapDataFileStream);
            // A segment count larger than the bytes left in the stream can't be genuine.
            if (numWaySegments < 1 || numWaySegments > MapDataFileStream.Length - MapDataFileStream.Position)
            {
                return null;
            }
            PointD[][] waySegments = new PointD[numWaySegments][];
            for (int segmentNumber = 0; segmentNumber < numWaySegments; ++segmentNumber)
            {
                int numWayNodes = (int)VbeUInt.GetAsUInt32(MapDataFileStream);
                // A segment needs at least two nodes to form a line.
                if (numWayNodes < 2 || numWayNodes > MAXIMUM_WAY_NODES_SEQUENCE_LENGTH)
                {
                    return null;
                }

                PointD[] waySegment = new PointD[numWayNodes];
                if (doubleDeltaEncoding)
                {
                    decodeWayNodesDoubleDelta(waySegment);
                }
                else {
                    decodeWayNodesSingleDelta(waySegment);
                }

                waySegments[segmentNumber] = waySegment;
            }
            return waySegments;
        }

        /// <summary>
        /// The first node is an offset from the tile origin; each later read is the change in the
        /// previous step, so latitude and longitude steps accumulate. Example: origin latitude 50.0
        /// and reads 100, 10, -5 give 50.0001, 50.00011 (step 0.00001) and 50.000115 (step
        /// 0.000005).
        /// </summary>
        private void decodeWayNodesDoubleDelta(PointD[] waySegment)
        {
            double wayNodeLatitude = this.tileLatitude + VbeSInt.GetAsInt32(MapDataFileStream) * 0.000001;
            double wayNodeLongitude = this.tileLongitude + VbeSInt.GetAsInt32(MapDataFileStream) * 0.000001;
            // Latitude is read before longitude in the file, but PointD takes longitude first.
            waySegment[0] = new PointD(wayNodeLongitude, wayNodeLatitude);
            double previousSingleDeltaLatitude = 0;
            double previousSingleDeltaLongitude = 0;
            for (int wayNodesIndex = 1; wayNodesIndex < waySegment.Length; ++wayNodesIndex)
            {
                double s1 = VbeSInt.GetAsInt32(MapDataFileStream) * 0.000001;
                double s2 = VbeSInt.GetAsInt32(MapDataFileStream) * 0.000001;
                double singleDeltaLatitude = s1 + previousSingleDeltaLatitude;
                double singleDeltaLongitude = s2 + previousSingleDeltaLongitude;
                wayNodeLatitude += singleDeltaLatitude;
                wayNodeLongitude += singleDeltaLongitude;
                waySegment[wayNodesIndex] = new PointD(wayNodeLongitude, wayNodeLatitude);
                previousSingleDeltaLatitude = singleDeltaLatitude;
                previousSingleDeltaLongitude = singleDeltaLongitude;
            }
        }

        /// <summary>
        /// The first node is an offset from the tile origin and each later pair is the difference
        /// from the previous node, in microdegrees.
        /// </summary>
        private void decodeWayNodesSingleDelta(PointD[] waySegment)
        {
            double wayNodeLatitude = this.tileLatitude + VbeSInt.GetAsInt32(MapDataFileStream) * 0.000001;
            double wayNodeLongitude = this.tileLongitude + VbeSInt.GetAsInt32(MapDataFileStream) * 0.000001;
            waySegment[0] = new PointD(wayNodeLongitude, wayNodeLatitude);
            for (int wayNodesIndex = 1; wayNodesIndex < waySegment.Length; ++wayNodesIndex)
            {
                wayNodeLatitude += VbeSInt.GetAsInt32(MapDataFileStream) * 0.000001;
                wayNodeLongitude += VbeSInt.GetAsInt32(MapDataFileStream) * 0.000001;
                waySegment[wayNodesIndex] = new PointD(wayNodeLongitude, wayNodeLatitude);
            }
        }

        /// <summary>
        /// Returns the label point relative to the tile origin, or null when the way has none.
        /// </summary>
        private PointD readOptionalLabelPosition(bool featureLabelPosition)
        {
            if (featureLabelPosition)
            {
                double labelLatitude = tileLatitude + VbeSInt.GetAsInt32(MapDataFileStream) * 0.000001;
                double labelLongitude = tileLongitude + VbeSInt.GetAsInt32(MapDataFileStream) * 0.000001;
                return new PointD(labelLongitude, labelLatitude);
            }
            return null;
        }

        /// <summary>
        /// Without the feature bit a way has exactly one data block.
        /// </summary>
        private int readOptionalWayDataBlocksByte(bool featureWayDataBlocksByte)
        {
            if (featureWayDataBlocksByte)
            {
                return (int)VbeUInt.GetAsUInt32(MapDataFileStream);
            }
            return 1;
        }

        /// <summary>
        /// Decodes POIs at the current stream position; null rejects the block when a debug
        /// signature is wrong.
        /// </summary>
        private List<PointOfInterest> ProcessPOIs(int numberOfPois)
        {
            List<PointOfInterest> pois = new List<PointOfInterest>();
            List<string> poiTags = MapDataFileInfo.MetaData.POITags;
            for (int poiCounter = numberOfPois; poiCounter != 0; --poiCounter)
            {
                string signatureWay;
                if (isDebug)
                {
                    signatureWay = GetString(MapDataFileStream);
                    if (!signatureWay.StartsWith("***POIStart"))
                    {
                        return null;
                    }
                }
                // Latitude comes first, as an offset in microdegrees from the block's tile origin.
                double latitude = tileLatitude + VbeSInt.GetAsInt32(MapDataFileStream) * 0.000001;
                double longitude = tileLongitude + VbeSInt.GetAsInt32(MapDataFileStream) * 0.000001;
                // read the POI layer and the number of POI tags
                byte poiLayerTags = (byte)MapDataFileStream.ReadByte();
                byte layer = (byte)((poiLayerTags & POI_LAYER_BITMASK) >> POI_LAYER_SHIFT);
                byte numberOfTags = (byte)(poiLayerTags & POI_NUMBER_OF_TAGS_BITMASK);

                List<string> poiTagsToRender = new List<string>();
                List<int> poiTagIDs = new List<int>();
                for (byte tagCounter = numberOfTags; tagCounter != 0; --tagCounter)
                {
                    int poiTagId = (int)VbeUInt.GetAsUInt32(MapDataFileStream);
                    // A tag ID outside the header's POI-tag list ends the POI list, keeping those
                    // already decoded.
                    if (poiTagId < 0 || poiTagId >= poiTags.Count)
                    {
                        return pois;
                    }
                    poiTagsToRender.Add(poiTags[poiTagId]);
                    poiTagIDs.Add(poiTagId);
                }
                // read the POI feature byte
                byte poiFeatureByte = (byte)MapDataFileStream.ReadByte();
                bool featureName = ((poiFeatureByte & POI_FEATURE_NAME) != 0);
                bool featureHouseNumber = ((poiFeatureByte & POI_FEATURE_HOUSE_NUMBER) != 0);
                bool featureElevation = ((poiFeatureByte & POI_FEATURE_ELEVATION) != 0);
                if (featureName)
                {
                    string nameString = GetString(MapDataFileStream);
                    poiTagsToRender.Add(string.Format("{0}={1}", TAG_KEY_NAME, nameString));
                }
                if (featureHouseNumber)
                {
                    string houseNumber = GetString(MapDataFileStream);
                    poiTagsToRender.Add(string.Format("{0}={1}", TAG_KEY_HOUSE_NUMBER, houseNumber));
                }
                if (featureElevation)
                {
                    // Elevation is a signed variable-length integer written into the tags as a
                    // number.
                    int elevation = VbeSInt.GetAsInt32(MapDataFileStream);
                    poiTagsToRender.Add(string.Format("{0}={1}", TAG_KEY_ELE, elevation));
                }
                pois.Add(new PointOfInterest(layer, poiTagsToRender, poiTagIDs, new PointD(longitude, latitude)));
            }
            return pois;
        }

        /// <summary>
        /// Only debug files carry block signatures; otherwise nothing is read and the block is
        /// accepted.
        /// </summary>
        private bool ProcessBlockSignature()
        {
            if (isDebug)
            {
                string blockSignature = GetString(MapDataFileStream);
                if (!blockSignature.StartsWith("###TileStart"))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds one row per zoom level of the sub-file; the file holds per-zoom increments that
        /// are summed, so increments (3,10),(2,5) become rows (3,10),(5,15).
        /// </summary>
        private int[,] ReadZoomTable(SubFile subFileParameter)
        {
            int zoomLevelRows = subFileParameter.MaximalZoomLevel - subFileParameter.MinimalZoomLevel + 1;
            if (zoomLevelRows < 1)
            {
                return null;
            }
            int[,] zoomTable = new int[zoomLevelRows, 2];
            int cumulatedNumberOfPois = 0;
            int cumulatedNumberOfWays = 0;

            for (int zoomLevelRow = 0; zoomLevelRow < zoomLevelRows; ++zoomLevelRow)
            {
                cumulatedNumberOfPois += (int)VbeUInt.GetAsUInt32(MapDataFileStream);
                cumulatedNumberOfWays += (int)VbeUInt.GetAsUInt32(MapDataFileStream);
                // Checking after each addition also catches counts that wrap negative.
                if (cumulatedNumberOfPois < 0 || cumulatedNumberOfPois > MAXIMUM_ZOOM_TABLE_OBJECTS)
                {
                    return null;
                }
                if (cumulatedNumberOfWays < 0 || cumulatedNumberOfWays > MAXIMUM_ZOOM_TABLE_OBJECTS)
                {
                    return null;
                }
                zoomTable[zoomLevelRow, 0] = cumulatedNumberOfPois;
                zoomTable[zoomLevelRow, 1] = cumulatedNumberOfWays;
            }
            return zoomTable;
        }

        /// <summary>
        /// The file stores integers most significant byte first; reversing the bytes before
        /// BitConverter gives the value on a little-endian host.
        /// </summary>
        protected ushort GetUInt16(Stream stream)
        {
            stream.Read(b16, 0, 2);
            Array.Reverse(b16); // Big-Endian
            return BitConverter.ToUInt16(b16, 0);
        }

        protected uint GetUInt32(Stream stream)
        {
            stream.Read(b32, 0, 4);
            Array.Reverse(b32); // Big-Endian
            return BitConverter.ToUInt32(b32, 0);
        }

        protected int GetInt32(Stream stream)
        {
            stream.Read(b32, 0, 4);
            Array.Reverse(b32); // Big-Endian
            return BitConverter.ToInt32(b32, 0);
        }

        protected ulong GetUInt64(Stream stream)
        {
            stream.Read(b64, 0, 8);
            Array.Reverse(b64); // Big-Endian
            return BitConverter.ToUInt64(b64, 0);
        }

        /// <summary>
        /// The header stores creation time as milliseconds since the Unix epoch.
        /// </summary>
        protected DateTime GetDateTime(Stream stream)
        {
            long l = (long)GetUInt64(stream);
            DateTime dt3 = new DateTime(1970, 1, 1);
            return dt3.AddMilliseconds(l);
        }

        /// <summary>
        /// Reads a variable-length byte count followed by that many UTF-8 bytes; a zero count gives
        /// an empty string.
        /// </summary>
        protected string GetString(Stream stream)
        {
            int l = (int)VbeUInt.GetAsUInt32(stream);
            if (l > 0)
            {
                // A length beyond the end of the stream throws instead of returning a partial
                // string.
                if (l > stream.Length - stream.Position)
                {
                    throw new EndOfStreamException();
                }
                // buf is grown to one more than the length so the terminator written below fits.
                if (l >= buf.Length)
                {
                    buf = new byte[l + 1];
                }
                buf[stream.Read(buf, 0, l)] = 0;
                return Encoding.UTF8.GetString(buf, 0, l);
            }
            return string.Empty;
        }
        #endregion
    }
}
