using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using log4net;

using ObjectRepository.Common;
using ObjectRepository.Common.Misc;
using ObjectRepository.Elements;
using ObjectRepository.Storage.FileStorage.Encryption;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Storage.FileStorage
{
    /// <summary>
    /// File storage handling.
    /// </summary>
    public class FileStorage : IElementStorage, IElementProvider, IDisposable
    {
        /// <summary>Current format version - this constant is used for encrypted files.</summary>
        public const int EncryptedStorageCompatibilityVersion = 5;
        /// <summary>Current format version - this constant is used for unencrypted files.</summary>
        public const int UnencryptedStorageCompatibilityVersion = 4;

        private object syncRoot = new object();

        private ClusterHeap heap;
        private ClusterStream typeStream;
        /// <summary>
        /// Pseudo type under which the owner-type stream is listed in typeDictionary. Listing it
        /// like an element type lets RestoreVersion and rollback cut it back together with the
        /// element streams.
        /// </summary>
        private TypeCode GuidTypeCode = TypeCode.Null;
        private ClusterStream ownerTypeStream;

        private string fileName;

        private Hashtable typeDictionary = new Hashtable();
        private Hashtable ownerTypes = new Hashtable();

        /// <summary>
        /// Pseudo type under which the delete-info stream is listed in typeDictionary.
        /// </summary>
        private TypeCode DeleteInfoTypeCode = new TypeCode(UInt64.MaxValue);
        private ClusterStream deleteInfoStream;

        private Hashtable deleteInfos;

        private bool transactionLock;
        private ElementVersion transactionVersion;
        private ArrayList transactionData = new ArrayList();

        /// <summary>Default capacity of a storage.</summary>
        public const long DefaultCapacity = 4194304;

        public const int CacheClusters = 3200;  // 50MB on disk (16k clusters)

        /// <summary>Default growth value for storage.</summary>
        public const long DefaultCapacityGrowth = 4194304;

        public const int StorageHeaderSize = 256;
        internal const Int64 StorageFileIdent = 72056632066047999;

        private const int DefaultClusterSize = 16384;

        /// <summary>Maximum MemoryMappedFile size in 32bit. We have 512M available on server.</summary>
        public const int MaxMemoryMappedFileSize = 536870911;

        /// <summary>
        /// Guid of the storage as written in the storage header.
        /// </summary>
        public Guid StorageGuid
        {
            // Read from the file header on every call.
            get { return ReadStorageInfo(heap).StorageGuid; }
        }

        /// <summary>
        /// Current value of the storage file compatibility, used for new files always.
        /// Encrypted for new files by default. New client software should be compatible with older data format files.
        /// </summary>
        public int StorageCompatibilityVersion { get; private set; }
        private readonly byte[] nullBytes = null;

        private StorageInfo storageInfo;
        private FileStorageAccessEnum access;

        private readonly IBlockEncryption externalFileEncryption;

        /// <summary>
        /// Create new empty file storage.
        /// </summary>
        public FileStorage() : this(FileStorageAccessEnum.DirectFileAccess) { }

        /// <summary>
        /// Create new empty file storage with specified read access.
        /// </summary>
        /// <param name="access">reflects how we create stream</param>
        public FileStorage(FileStorageAccessEnum access) : this(access, null) { }

        /// <summary>
        /// Create new file storage.
        /// </summary>
        /// <param name="access">what kind of stream should be preferred</param>
        /// <param name="externalFileEncryption">Optional customer-specific extra encryption support, beyond
        /// the default encryption implemented in FileStorage. This extra encryption must be the
        /// same when the file is created and every time it is re-opened, and multiple instances of FileStorage using
        /// the same file must also provide the same external encryption.</param>
        public FileStorage(FileStorageAccessEnum access, IBlockEncryption externalFileEncryption)
        {
            if (access == FileStorageAccessEnum.DirectFileAccessUnencrypted)
            {
                // This is the older format. This path will only be taken if the option UnencryptedFiles is selected in the config file.
                this.StorageCompatibilityVersion = UnencryptedStorageCompatibilityVersion;
            }
            else
            {
                // This is the default format.
                this.StorageCompatibilityVersion = EncryptedStorageCompatibilityVersion;
            }

            this.access = access;
            this.externalFileEncryption = externalFileEncryption;
        }

        /// <summary>
        /// Writes the same layout as WriteStorageInfo, but through the heap. A default guid is
        /// replaced by a new one.
        /// </summary>
        private void CreateStorageInfo(Guid newStorageGuid)
        {
            long clusterRecordIndex = StorageHeaderSize;
            if (newStorageGuid == default(Guid))
            {
                newStorageGuid = IdCreator.NewGuid();
            }
            clusterRecordIndex += heap.Write(clusterRecordIndex, BitConverter.GetBytes(StorageFileIdent), 0, sizeof(Int64));
            clusterRecordIndex += heap.Write(clusterRecordIndex, newStorageGuid.ToByteArray(), 0, 16); // Guid has 16 bytes
            clusterRecordIndex += heap.Write(clusterRecordIndex, BitConverter.GetBytes(this.StorageCompatibilityVersion), 0, sizeof(Int32));
            clusterRecordIndex += heap.Write(clusterRecordIndex, BitConverter.GetBytes(DefaultClusterSize), 0, sizeof(Int32));
        }

        /// <summary>
        /// Storage info layout at offset 256: 8-byte ident, 16-byte guid, 4-byte compatibility
        /// version and 4-byte cluster size, ending at offset 288.
        /// </summary>
        private static void WriteStorageInfo(Stream stream, StorageInfo info)
        {
            stream.Position = StorageHeaderSize;
            byte[] data = BitConverter.GetBytes(StorageFileIdent);
            stream.Write(data, 0, sizeof(Int64));
            data = info.StorageGuid.ToByteArray();
            stream.Write(data, 0, 16); // Guid has 16 bytes
            data = BitConverter.GetBytes(info.CompatibilityVersion);
            stream.Write(data, 0, sizeof(Int32));
            data = BitConverter.GetBytes(info.ClusterSize);
            stream.Write(data, 0, sizeof(Int32));
        }

        /// <summary>
        /// Rejects files whose ident, compatibility version (only 4 or 5) or cluster size (only
        /// 16384) does not match. The 16-byte buffer is reused, and the 4-byte fields are read from
        /// its start.
        /// </summary>
        private static StorageInfo ReadStorageInfo(ClusterHeap heap)
        {
            StorageInfo storageInfo = new StorageInfo();

            long clusterRecordIndex = StorageHeaderSize;
            Byte[] buffer = new Byte[16];
            clusterRecordIndex += heap.Read(clusterRecordIndex, buffer, 0, 8);
            long storageFileIndent = BitConverter.ToInt64(buffer, 0);

            if (storageFileIndent != StorageFileIdent) throw new RepositoryException("unknown data file!");

            clusterRecordIndex += heap.Read(clusterRecordIndex, buffer, 0, 16); // Guid has 16 bytes;
            storageInfo.StorageGuid = new Guid(buffer);
            clusterRecordIndex += heap.Read(clusterRecordIndex, buffer, 0, 4);
            storageInfo.CompatibilityVersion = BitConverter.ToInt32(buffer, 0);

            if (storageInfo.CompatibilityVersion != EncryptedStorageCompatibilityVersion && storageInfo.CompatibilityVersion != UnencryptedStorageCompatibilityVersion)
            {
                throw new RepositoryException("incompatible storage data!");
            }

            clusterRecordIndex += heap.Read(clusterRecordIndex, buffer, 0, 4);
            storageInfo.ClusterSize = BitConverter.ToInt32(buffer, 0);
            if (storageInfo.ClusterSize != DefaultClusterSize) throw new RepositoryException("cluster size mismatch!");
            return storageInfo;
        }

        /// <summary>
        /// Header layout at offset 0: the 8-byte current version, then the 8-byte index of the
        /// newest type stream entry. transactionVersion is updated here as well, so memory follows
        /// whatever was last written.
        /// </summary>
        void WriteStorageHeader(ElementVersion currentVersion, long typeStreamIndex)
        {
            long headerIndex = 0;
            //Write version
            headerIndex += heap.Write(headerIndex, BitConverter.GetBytes((long)currentVersion), 0, sizeof(long));

            //Write Type Stream index
            headerIndex += heap.Write(headerIndex, BitConverter.GetBytes(typeStreamIndex), 0, sizeof(long));
            transactionVersion = currentVersion;
            Logger.DebugFormat("Writing transactionVersion: {0}.", transactionVersion);
        }

        void ReadStorageHeader(out ElementVersion currentVersion, out long typeStreamIndex)
        {
            long headerIndex = 0;
            byte[] buffer = new byte[8];
            headerIndex += heap.Read(headerIndex, buffer, 0, sizeof(long));
            currentVersion = (ElementVersion)BitConverter.ToInt64(buffer, 0);
            Logger.DebugFormat("Reading transactionVersion: {0}.", currentVersion);
            headerIndex += heap.Read(headerIndex, buffer, 0, sizeof(long));
            typeStreamIndex = BitConverter.ToInt64(buffer, 0);
        }

        private void ReadDictionary()
        {
            byte[] buffer = new byte[TypeStreamInfo.SerializedSize];
            typeDictionary.Clear();
            typeStream.SeekOrigin();
            while (!typeStream.EOI)
            {
                typeStream.Read(buffer, 0, buffer.Length);

                BinaryReader br = new BinaryReader(new MemoryStream(buffer));
                TypeStreamInfo info = new TypeStreamInfo(br);

                if (!typeDictionary.Contains(info.TypeCode)) // insert
                {
                    ArrayList list = new ArrayList();
                    list.Add(info);
                    typeDictionary.Add(info.TypeCode, list);
                }
                else ((ArrayList)typeDictionary[info.TypeCode]).Add(info);
            }
            ReadGuids();
            ReadDeleteInfos();
        }

        private void ReadGuids()
        {
            ownerTypes.Clear();
            ownerTypes.Add(ObjectId.Stub, TypeCode.Null); // takes the oids of empty ownerids

            // read owner types
            if (!typeDictionary.Contains(GuidTypeCode))
            {
                // Registered in memory only. The stream is persisted by the first store that adds
                // an owner.
                ownerTypeStream = new ClusterStream(heap);
                AddTypeVersionInfo(GuidTypeCode, ElementVersion.Initial, null, ownerTypeStream, false);
            }
            else
            {
                TypeStreamInfo lastInfo = (TypeStreamInfo)((ArrayList)typeDictionary[GuidTypeCode])[0];
                ownerTypeStream = new ClusterStream(heap, lastInfo.ContentIndex);
            }

            // read contained guids;
            ownerTypeStream.SeekOrigin();
            // Each entry is a 16-byte guid followed by an 8-byte type code.
            byte[] buffer = new byte[24];
            while (!ownerTypeStream.EOI)
            {
                ownerTypeStream.Read(buffer, 0, buffer.Length);
                ObjectId oid = new ObjectId(buffer, 0, TypeCode.Null);
                TypeCode typeCode = new TypeCode(BitConverter.ToUInt64(buffer, 16));

                if (oid == ObjectId.Null) continue; // new guid has not yet been overwritten;

                // insert if not already inserted
                ownerTypes.Add(oid, typeCode);
            }
        }

        // gets the table of owner ids and their types
        public Hashtable GetOwnerTypes()
        {
            return ownerTypes;
        }

        private void ReadDeleteInfos()
        {
            deleteInfos = new Hashtable();
            if (!typeDictionary.Contains(DeleteInfoTypeCode))
            {
                deleteInfoStream = new ClusterStream(heap);
                AddTypeVersionInfo(DeleteInfoTypeCode, ElementVersion.Initial, null, deleteInfoStream, false);
            }
            else
            {
                TypeStreamInfo lastInfo = (TypeStreamInfo)((ArrayList)typeDictionary[DeleteInfoTypeCode])[0];
                deleteInfoStream = new ClusterStream(heap, lastInfo.ContentIndex);
            }

            deleteInfoStream.SeekOrigin();
            // read contained deleteInfo
            while (!deleteInfoStream.EOI)
            {
                DeleteInfo deleteInfo = new DeleteInfo(deleteInfoStream);
                AddDeleteInfo(deleteInfo, false); // add old infos to hashtable (not additionally to the stream)
            }
        }

        /// <summary>
        /// Latest entries go to the front, so each owner's list stays newest first.
        /// </summary>
        private void AddDeleteInfo(DeleteInfo deleteInfo, bool latest)
        {
            // insert if not already inserted
            if (!deleteInfos.Contains(deleteInfo.OwnerId))
            {
                ArrayList list = new ArrayList();
                list.Add(deleteInfo);
                deleteInfos.Add(deleteInfo.OwnerId, list);
            }
            else
            {
                if (latest)
                    ((ArrayList)deleteInfos[deleteInfo.OwnerId]).Insert(0, deleteInfo);
                else
                    ((ArrayList)deleteInfos[deleteInfo.OwnerId]).Add(deleteInfo);
            }
        }

        /// <summary>
        /// Lists are newest first, so the first entry at or below version decides; for Latest the
        /// newest entry decides. An owner with no entries counts as not deleted.
        /// </summary>
        private bool IsOwnerDeleted(ObjectId ownerId, ElementVersion version)
        {
            if (deleteInfos.Contains(ownerId))
                foreach (DeleteInfo di in deleteInfos[ownerId] as ArrayList)
                    if (version == ElementVersion.Latest || di.Version <= version) // take latest elementdata into account
                        return !di.UnDeleted;

            return false;
        }

        /// <summary>
        /// Appends a delete info when an owner element's deleted flag differs from what the
        /// recorded delete infos say for this version. Only owner elements, whose Id equals
        /// OwnerId, are considered.
        /// </summary>
        private void StoreDeleteInfos(IElementData elementData, ElementVersion version)
        {
            bool storeInfo = false;
            foreach (Element element in elementData)
            {
                if (!element.IsModified) continue; // no changes due to delete

                // owner element
                if (element.Id == element.OwnerId)
                {
                    bool deleted = IsOwnerDeleted(element.OwnerId, version);

                    // delete
                    if (!element.IsDeleted && deleted)
                    {
                        // The owner element is live but recorded deleted, so the new entry has
                        // UnDeleted set.
                        DeleteInfo deleteInfo = new DeleteInfo(element.OwnerId, true, version);
                        deleteInfo.AppendToStream(deleteInfoStream);
                        AddDeleteInfo(deleteInfo, true);
                        storeInfo = true;
                    }

                    // undelete
                    if (element.IsDeleted && !deleted)
                    {
                        // The owner element is deleted but not recorded as deleted, so the new
                        // entry marks it deleted.
                        DeleteInfo deleteInfo = new DeleteInfo(element.OwnerId, false, version);
                        deleteInfo.AppendToStream(deleteInfoStream);
                        AddDeleteInfo(deleteInfo, true);
                        storeInfo = true;
                    }
                }
            }
            if (storeInfo)
            {
                AddTypeVersionInfo(DeleteInfoTypeCode, version, null, deleteInfoStream, true);
            }
        }

        /// <summary>
        /// Records that typeCode reached version with the given id and content stream heads.
        /// Without persist the entry exists only in memory, as for streams created empty on open;
        /// with persist it is also appended to the type stream and survives reopening. New entries
        /// go to index 0, so each list stays newest first, and StoreElementData and RestoreVersion
        /// rely on that order.
        /// </summary>
        private void AddTypeVersionInfo(TypeCode typeCode, ElementVersion version, ClusterStream idStream, ClusterStream contentStream, bool persist)
        {
            TypeStreamInfo info = new TypeStreamInfo(
                typeCode,
                version,
                idStream == null ? -1 : idStream.MemoryIndex,
                contentStream.MemoryIndex);
            if (persist)
            {
                BinaryWriter bw = new BinaryWriter(new MemoryStream(TypeStreamInfo.SerializedSize));
                info.GetObjectData(bw);
                bw.Flush();
                byte[] buffer = ((MemoryStream)bw.BaseStream).ToArray();
                typeStream.Append(buffer, 0, TypeStreamInfo.SerializedSize);
            }

            if (!typeDictionary.Contains(typeCode))
            {
                ArrayList list = new ArrayList();
                list.Add(info);
                typeDictionary.Add(typeCode, list);
            }
            else
                ((ArrayList)typeDictionary[typeCode]).Insert(0, info);
        }

        private void WriteElementData(ArrayList elements, ClusterStream idStream, ClusterStream contentStream)
        {
            foreach (Element element in elements)
            {
                if (!element.IsModified) continue; // element has not changed

                // Length word: the low 28 bits (mask 268435455) hold the length, bit 31 flags an
                // owner element and bit 30 is set when RefId is null. An all-ones length means
                // null content. Example: 10 bytes of content on an owner element gives 10 | Owner.
                ContentLengthOptions clo = 0;
                if (element.Content != null)
                {
                    clo = (ContentLengthOptions)element.Content.Length;
                    // Lengths of 268435455 or more are refused because they would collide with the
                    // null marker. The error also rolls back an open transaction.
                    if (element.Content.Length >= (int)ContentLengthOptions.NullValue) TransactionError("content length exceeds maximum content size: " + ((int)ContentLengthOptions.NullValue).ToString());
                    contentStream.Append(element.Content, 0, element.Content.Length);
                }
                else
                    clo |= ContentLengthOptions.Length;

                // owner flag
                if (element.Id == element.OwnerId)
                {
                    clo |= ContentLengthOptions.Owner;
                }

                // owner has to be first content element
                contentStream.Append(element.OwnerId.Guid, 0, 16);

                if (element.RefId == ObjectId.Null)
                {
                    clo |= ContentLengthOptions.Reference;
                }

                contentStream.Append(element.RefId.Guid, 0, 16);   // zero if null                
                contentStream.Append(BitConverter.GetBytes((int)clo), 0, 4);

                // Each id entry is 24 bytes: the 16-byte element guid followed by the 8-byte index
                // word.
                idStream.Append(element.Id.Guid, 0, 16);
                // The content position is taken after the entry is complete. ReadElementData opens
                // the content stream at this index and reads the 36-byte entry from there.
                long lut = contentStream.MemoryIndex;
                // The sign bit of the index word carries the deleted flag. Content indexes are
                // non-negative, so the low 63 bits hold them unchanged.
                if (element.IsDeleted) lut |= (long)ContentIndexOptions.Deleted;
                idStream.Append(BitConverter.GetBytes(lut), 0, 8);
            }
        }

        /// <summary>
        /// Split of the id entry's 64-bit index word: Index masks the low 63 bits, and Deleted is
        /// the sign bit.
        /// </summary>
        private enum ContentIndexOptions : long
        {
            Index = 9223372036854775807,
            Deleted = -9223372036854775808
        }

        /// <summary>
        /// Split of the 32-bit content length word. Length and NullValue are the same 28-bit mask.
        /// </summary>
        private enum ContentLengthOptions : int
        {
            Length = 268435455,
            Owner = -2147483648,
            Reference = 1073741824,
            NullValue = 268435455 // max value
        }

        private byte[] idEntryBuffer = new byte[IdEntrySize];
        private byte[] contentEntryBuffer = new byte[ContentEntrySize];

        /// <summary>
        /// 16-byte guid plus 8-byte index word.
        /// </summary>
        private const int IdEntrySize = 24;
        /// <summary>
        /// Owner guid (16 bytes), reference guid (16 bytes) and length word (4 bytes).
        /// </summary>
        private const int ContentEntrySize = 36;

        private Hashtable usedIds = new Hashtable(100000);

        /// <summary>
        /// Rebuilds the elements of one type from its id stream into elementSet. The first entry
        /// read for an element is its newest, so without history older entries are skipped through
        /// usedIds.
        /// </summary>
        private void ReadElementData(ISetKey setKey, ElementSet elementSet, ClusterStream idStream)
        {
            // usedIds is shared between calls, so it must be cleared before every scan.
            usedIds.Clear();

            TypeCode typeCode = setKey._TypeCode;
            ElementVersion version = setKey._Version;

            bool refLoad = false;
            DataMemberAttribute metaEntry = TypeManager.GetMemberAttribute(typeCode);
            // Referencing elements keep their content only for types whose member attribute has a
            // key member.
            if (metaEntry != null && metaEntry.KeyMember != null) refLoad = true;

            bool history = setKey._History;
            bool single = setKey.HasStyle(SetStyle.SingleSet);
            bool deleted = setKey.HasOption(SetOption.IncludeDeleted);

            ArrayList typeInfos = typeDictionary[typeCode] as ArrayList;

            // initializes contentVersionIndex
            int contentVersionIndex;
            // Finds the type info whose id head equals the stream start. As the scan passes each
            // recorded head, entries are tagged with that changeset's version.
            ElementVersion contentVersionLookAhead = ObtainFirstVersionByStream(typeInfos, idStream.MemoryIndex, out contentVersionIndex);

            int maxLookupIndex = 0;
            while (!idStream.EOI)
            {
                // obtain version (plus lookahead )
                ObtainNextVersionByStream(typeInfos, idStream.MemoryIndex, ref contentVersionLookAhead, ref contentVersionIndex);

                // access id data
                idStream.Read(idEntryBuffer, 0, idEntryBuffer.Length);
                ElementId elementId = new ElementId(idEntryBuffer, 0);
                // Taken over every entry, including those filtered out below.
                maxLookupIndex = Math.Max(maxLookupIndex, ElementId.ToInt(elementId));

                if (single && setKey._Element != elementId) continue;
                if (!history && usedIds.Contains(elementId)) continue; // read newest only, skip this

                if (!history) usedIds.Add(elementId, null);

                long lut = BitConverter.ToInt64(idEntryBuffer, 16);
                bool del = (lut & (long)ContentIndexOptions.Deleted) == (long)ContentIndexOptions.Deleted;

                // Strips the deleted flag to get the content stream position.
                long contentStreamIndex = lut & (long)ContentIndexOptions.Index;

                ClusterStream contentStream = new ClusterStream(heap, contentStreamIndex);

                // access content data
                contentStream.Read(contentEntryBuffer, 0, contentEntryBuffer.Length);

                ObjectId ownerId = new ObjectId(contentEntryBuffer, 0, TypeCode.Null);

                // The content entry stores only guids, so owner and reference types come from the
                // owner table. Entries whose owner or reference guid is not in the table are
                // dropped.
                object ownerType = ownerTypes[ownerId];

                if (ownerType == null)
                {
                    continue;
                }

                ownerId = new ObjectId(ownerId.Guid, (TypeCode)ownerType);

                ObjectId refId = new ObjectId(contentEntryBuffer, 16, TypeCode.Null);
                if (refId != ObjectId.Null)
                {
                    object refType = ownerTypes[refId];
                    if (refType == null)
                    {
                        continue;
                    }
                    refId = new ObjectId(refId.Guid, (TypeCode)refType);
                }
                ContentLengthOptions clo = (ContentLengthOptions)BitConverter.ToInt32(contentEntryBuffer, 32);
                // Example: a word of Owner | 10 gives length 10. A length equal to the mask means
                // null content and leaves buffer null, while zero gives an empty array.
                int length = (int)clo & (int)ContentLengthOptions.NullValue;
                byte[] buffer = null;
                if (length != (int)ContentLengthOptions.NullValue)
                {
                    buffer = new byte[length];
                    if (length != 0)
                    {
                        contentStream.Read(buffer, 0, length);
                    }
                }

                // check whether scan should contain this element (it could have been deleted for this owner)
                if (!deleted)
                {
                    // Without IncludeDeleted, an element is dropped when it is flagged deleted, or
                    // when its owner or referenced owner is recorded deleted at the requested
                    // version.
                    if (del) continue;
                    if (IsOwnerDeleted(ownerId, version)) continue;
                    if (refId != ObjectId.Null && IsOwnerDeleted(refId, version)) continue;
                }

                // postprocessing: referencing elements without key member carry no content
                if (refId != ObjectId.Null && !refLoad) buffer = nullBytes;

                // build element
                elementSet.Append(elementId, ownerId, typeCode, contentVersionLookAhead, del, refId, buffer, 0);
            }

            elementSet.MaxLookupIndex = maxLookupIndex;
            elementSet.Sort();
        }

        /// <summary>
        /// Each guid is stored once, and a later type for a known guid is ignored. Returns whether
        /// anything was appended.
        /// </summary>
        private bool StoreOwnerType(ObjectId ownerId, TypeCode typeCode)
        {
            if (!ownerTypes.Contains(ownerId))
            {
                ownerTypeStream.Append(ownerId.Guid, 0, 16);
                ownerTypeStream.Append(typeCode.Bytes, 0, 8);

                ownerTypes.Add(ownerId, typeCode);
                return true;
            }
            return false;
        }

        private void StoreNewGuids(IElementData elementData, ElementVersion version)
        {
            bool storeInfo = false;
            foreach (Element element in elementData)
            {
                if (!element.IsModified) continue; // no stream changes

                // Owner elements register their own type, and referenced ids register the type
                // carried in RefId.
                if (element.Id == element.OwnerId && element.Id != ElementId.Null)
                    if (StoreOwnerType(element.OwnerId, element.TypeCode)) storeInfo = true;

                if (element.RefId != ObjectId.Null)
                {
                    if (StoreOwnerType(element.RefId, element.RefId.TypeCode)) storeInfo = true;
                }
            }
            if (storeInfo)
            {
                ownerTypeStream.SeekOrigin(); // element stream must be written
                AddTypeVersionInfo(GuidTypeCode, version, null, ownerTypeStream, true);
            }
        }

        /// <summary>
        /// Returns the version of the type info whose id head equals the stream start, or Invalid
        /// when none matches, and leaves versionIndex at that entry.
        /// </summary>
        private ElementVersion ObtainFirstVersionByStream(ArrayList typeInfos, long idStreamIndex, out int versionIndex)
        {
            versionIndex = 0;
            while (versionIndex < typeInfos.Count)
            {
                TypeStreamInfo typeInfo =
                    (TypeStreamInfo)typeInfos[versionIndex];

                if (typeInfo.IdIndex == idStreamIndex)
                    return typeInfo.Version;

                versionIndex++;
            }
            return ElementVersion.Invalid;
        }

        /// <summary>
        /// Steps past each consecutive type info whose id head equals the current position and
        /// takes its version, so an element read at a recorded head gets that changeset's version.
        /// </summary>
        private void ObtainNextVersionByStream(ArrayList typeInfos, long idStreamIndex, ref ElementVersion version, ref int versionIndex)
        {
            while (versionIndex < typeInfos.Count)
            {
                TypeStreamInfo typeInfo = (TypeStreamInfo)typeInfos[versionIndex];

                if (typeInfo.IdIndex == idStreamIndex)
                {
                    version = typeInfo.Version;
                    versionIndex = versionIndex + 1;
                }
                else return;
            }
        }

        /// <summary>
        /// Create file storage under specified path.
        /// </summary>
        /// <param name="parFileName">path of file storage (filename is derived)</param>
        public void Open(string parFileName)
        {
            Open(parFileName, default(Guid));
        }

        /// <summary>
        /// Create in-memory storage.
        /// </summary>
        /// <param name="initialData">when this array has values these values are used to preload the file in memory</param>
        public void Open(byte[] initialData)
        {
            Open(String.Empty, default(Guid), initialData);
        }

        /// <summary>
        /// Create file storage under specified path.
        /// </summary>
        /// <param name="parFileName">path of file storage (filename is derived)</param>
        /// <param name="newStorageGuid">optional guid (if used, this guid is set to the new stream - this function may only be used when no storage exists (used for replication)</param>
        public void Open(string parFileName, Guid newStorageGuid)
        {
            Open(parFileName, newStorageGuid, null);
        }

        /// <summary>
        /// Create file storage under specified path.
        /// </summary>
        /// <param name="parFileName">path of file storage (filename is derived)</param>
        /// <param name="newStorageGuid">optional guid (if used, this guid is set to the new stream - this function may only be used when no storage exists (used for replication)</param>
        /// <param name="initialData">when this array has values these values are used to preload the file in memory</param>
        private void Open(string parFileName, Guid newStorageGuid, byte[] initialData)
        {
            // A null or empty name opens an in-memory storage, optionally preloaded from
            // initialData; any other name opens or creates that file. On any failure the storage
            // is closed, the stream released and the error wrapped in a RepositoryException.
            Stream stream = null;
            long initialCapacity;
            int cacheClusters = GetClusterCacheSize();

            if (transactionLock) throw new RepositoryException("transaction lock set, opening database failed!");
            try
            {
                fileName = null;
                if (parFileName == null || parFileName == String.Empty)
                {
                    // An in-memory file is used

                    stream = new MemoryStream();
                    initialCapacity = int.MaxValue;
                    // An in-memory storage always gets a fresh guid.
                    newStorageGuid = default(Guid);

                    if (initialData != null && initialData.Length > 0)
                    {
                        // Preload the storage with the provided binary representation

                        stream.Write(initialData, 0, initialData.Length);
                        stream.Seek(0, SeekOrigin.Begin);
                    }
                }
                else
                {
                    fileName = parFileName;

                    FileInfo fileInfo = new FileInfo(parFileName);
                    long fileLength = DefaultCapacityGrowth;
                    if (fileInfo.Exists)
                    {
                        fileLength = fileInfo.Length;
                        // An existing file of two clusters (32768 bytes) or less cannot hold a
                        // storage.
                        if (fileLength <= DefaultClusterSize * 2) throw new RepositoryException("invalid file size!");
                    }
                    initialCapacity = 0;

                    if (stream == null)
                    {
                        stream = CreateStorageStream(parFileName);
                        initialCapacity = long.MaxValue;
                    }

                    // fileInfo was taken before the stream opened the file with OpenOrCreate, so a
                    // file created just now starts at zero length.
                    if (!fileInfo.Exists) stream.SetLength(0);
                }

                heap = new ClusterHeap(stream, initialCapacity, cacheClusters);
                // Two clusters or less counts as a new storage. The encryption is set before the
                // first header write so that new data uses it.
                if (heap.Stream.Length <= DefaultClusterSize * 2)
                {
                    // file not exist or empty
                    // using the current value of the version, which can be Unencrypted or Encrypted.
                    this.heap.BlockEncryption = FileStorage.GetEncryption(this.StorageCompatibilityVersion == EncryptedStorageCompatibilityVersion, this.externalFileEncryption);
                    typeStream = new ClusterStream(heap);
                    WriteStorageHeader(ElementVersion.Blank, typeStream.MemoryIndex);
                    CreateStorageInfo(newStorageGuid);
                }
                else
                {
                    // The storage info is read before BlockEncryption is assigned, because its
                    // version decides which encryption the file uses.
                    storageInfo = ReadStorageInfo(heap);

                    this.StorageCompatibilityVersion = storageInfo.CompatibilityVersion;
                    this.heap.BlockEncryption = FileStorage.GetEncryption(storageInfo.CompatibilityVersion == EncryptedStorageCompatibilityVersion, this.externalFileEncryption);

                    long tempConHeapIndex;
                    ReadStorageHeader(out transactionVersion, out tempConHeapIndex);
                    typeStream = new ClusterStream(heap, tempConHeapIndex);
                }

                // Builds the type dictionary, the owner table and the delete infos. Streams still
                // missing get in-memory entries only.
                ReadDictionary();
                // A read-only stream cannot be written, so it is not flushed.
                if (access != FileStorageAccessEnum.ReadOnlyAccess) heap.Flush();
                fileName = parFileName;
            }
            catch (Exception exception)
            {
                Close();
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
                throw new RepositoryException("error opening storage: " + exception.Message, exception);
            }
        }

        private int GetClusterCacheSize()
        {
            return CacheClusters;
        }

        /// <summary>
        /// Create file stream depending on the access mode.
        /// </summary>
        /// <param name="path">A relative or absolute path for the file that the current FileStream object will encapsulate.</param>
        /// <returns>a concrete stream like instance</returns>
        private Stream CreateStorageStream(string path)
        {
            return CreateStorageStream(path, this.access);
        }

        /// <summary>
        /// Create file stream depending on the access mode.
        /// </summary>
        /// <param name="path">A relative or absolute path for the file that the current FileStream object will encapsulate.</param>
        /// <param name="access">Read or Read/Write.</param>
        /// <returns>a concrete stream like instance</returns>
        internal static Stream CreateStorageStream(string path, FileStorageAccessEnum access)
        {
            // The file stream uses a 16k buffer.

            switch (access)
            {
                case FileStorageAccessEnum.DirectFileAccess:
                case FileStorageAccessEnum.DirectFileAccessUnencrypted:
                    Logger.InfoFormat("open file {0} access {1}", path, access.ToString());
                    // FileShare.None keeps other processes out while the file is open for writing.
                    // The 16384-byte buffer matches the cluster size.
                    return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None, DefaultClusterSize); // Read  / Write access

                case FileStorageAccessEnum.Shared:
                    Logger.InfoFormat("open file {0} access {1}", path, access.ToString());
                    return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite, DefaultClusterSize);

                case FileStorageAccessEnum.ReadOnlyAccess:
                    try
                    {
                        Logger.InfoFormat("open file {0}", path);
                        // Read-only access lets other readers share the file.
                        return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, DefaultClusterSize);  // Read-only access
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("exception: {0} path={1}\n{2}", ex.Message, path, ex.StackTrace);
                        throw;
                    }

                default:
                    throw new InvalidOperationException("unknown access mode: " + access.ToString());
            }
        }

        /// <summary>
        /// Close file storage.
        /// </summary>
        public void Close()
        {
            lock (this)
            {
                // Pending transaction state is dropped before the stream closes.
                RollbackTransactionLock();
                if (heap != null && heap.Stream != null) heap.Stream.Close();
                heap = null;
                typeStream = null;
                deleteInfoStream = null;
                ownerTypes.Clear();
                deleteInfos = null;
                storageInfo = new StorageInfo();

                DisposeMemoryMapping();
            }
        }

        /// <summary>
        /// Cleanup the history of a storage.
        /// </summary>
        /// <param name="version">version up to which the history is to be removed (not used)</param>
        public void CleanupHistory(ElementVersion version)
        {
            // not implemented in filestorage! don't delete any data! 
            // only a new storage without history is guaranteed not to contain history - we don't want to switch storages    		
        }

        /// <summary>
        /// Restore a storage to a specified version.
        /// </summary>
        /// <param name="version">version to restore</param>
        public void RestoreVersion(ElementVersion version)
        {
            // chop typeinfo content 
            byte[] buffer = new byte[TypeStreamInfo.SerializedSize];
            typeStream.SeekOrigin();
            while (!typeStream.EOI)
            {
                long idx = typeStream.MemoryIndex;
                typeStream.Read(buffer, 0, buffer.Length);

                BinaryReader br = new BinaryReader(new MemoryStream(buffer));
                TypeStreamInfo info = new TypeStreamInfo(br);

                if (info.Version <= version)
                {
                    WriteStorageHeader(version, idx);
                    heap.Flush();
                    typeStream = new ClusterStream(heap, idx);
                    break;
                }
            }

            // chop type streams
            foreach (ArrayList list in typeDictionary.Values)
            {
                // For each type, including the owner-type and delete-info streams, the newest
                // entry at or below version marks where its id and content streams are cut back
                // to. list[0] holds the current heads.
                long idIndex = 0;
                long contentIndex = 0;

                foreach (TypeStreamInfo info in list) if (info.Version <= version)
                    {
                        idIndex = info.IdIndex;
                        contentIndex = info.ContentIndex;
                        break;
                    }

                long idTail = ((TypeStreamInfo)list[0]).IdIndex;
                long contentTail = ((TypeStreamInfo)list[0]).ContentIndex;

                ClusterStream.TruncateStart(heap, idTail, idIndex);
                ClusterStream.TruncateStart(heap, contentTail, contentIndex);
            }

            heap.Flush();
            // Rebuilds all in-memory tables from the shortened streams.
            ReadDictionary();
        }

        /// <summary>
        /// Drop file storage, database is reset.
        /// </summary>
        public void Drop()
        {
            // make temporary lock open, ugly but true
            bool lck = transactionLock;
            // Cleared so that Close does not roll back and Open does not refuse. The lock is
            // restored at the end.
            transactionLock = false;

            // fetch guid
            Guid stge = StorageGuid;

            // close and reopen
            Close();

            // delete file and reopen
            if (fileName != null && fileName != String.Empty)
            {
                File.Delete(fileName);
                // The file is recreated with the old storage guid, so its identity survives the
                // drop.
                Open(fileName, stge);
            }
            else
            {
                // An in-memory storage is recreated with a new guid.
                Open(fileName);
            }

            // reset lock
            transactionLock = lck;
        }

        #region IElementStore
        /// <summary>
        /// <see cref="IElementStorage.Lock"/>
        /// </summary>
        void IElementProvider.Lock()
        {
            if (!transactionLock)
            {
                long tempConHeapIndex;
                // The last committed version becomes the base for every store until Unlock.
                ReadStorageHeader(out transactionVersion, out tempConHeapIndex);
                transactionLock = true;
                typeStream.SeekOrigin();
            }
            else throw new RepositoryException("lock already set!");
        }

        /// <summary>
        /// <see cref="IElementStorage.Unlock"/>
        /// </summary>
        void IElementProvider.Unlock()
        {
            if (transactionLock)
            {
                if (transactionData.Count > 0) // to respect filestream creating in FileStorage.Open()
                {
                    typeStream.SeekOrigin();
                    // Written only when something was stored, so an empty lock and unlock leaves
                    // the version unchanged. Example: the header is at 7, two stores under the
                    // lock both get 8, and here the header moves to 8.
                    WriteStorageHeader(transactionVersion + 1, typeStream.MemoryIndex);
                    heap.Flush();
                }
                // Changes are accepted only when the transaction ends, so until then callers see
                // them as pending.
                foreach (ElementData data in transactionData) data.AcceptChanges();

                transactionLock = false;
                transactionData.Clear();
            }
        }

        private void RollbackTransactionLock()
        {
            if (transactionLock)
            {
                transactionLock = false;

                transactionData.Clear();
                ElementVersion tacVersion;
                long tempConHeapIndex;
                // The header still holds the last committed state, since stores under a lock never
                // write it. Everything newer is dropped from memory and the type stream is reset
                // to that head.
                ReadStorageHeader(out tacVersion, out tempConHeapIndex);
                typeStream = new ClusterStream(heap, tempConHeapIndex);

                foreach (object key in new ArrayList(typeDictionary.Keys))
                {
                    ArrayList list = (ArrayList)typeDictionary[key];
                    foreach (TypeStreamInfo tsi in new ArrayList(list))
                        if (tsi.Version > tacVersion)
                            list.Remove(tsi);
                    if (list.Count == 0) typeDictionary.Remove(key);
                }

                // remove inserted newer delete infos from hashtable
                foreach (ArrayList list in new ArrayList(this.deleteInfos.Values))
                    foreach (DeleteInfo di in new ArrayList(list))
                        if (di.Version > tacVersion)
                        {
                            list.Remove(di);
                            if (list.Count == 0) this.deleteInfos.Remove(di.OwnerId);
                        }

                // The owner-type and delete-info streams are reopened at their committed heads, so
                // rolled-back owners and delete infos are neither kept nor persisted by a later store.
                ReadGuids();
                ReadDeleteInfos();
            }
        }

        /// <summary>
        /// Rolls back any open transaction before throwing.
        /// </summary>
        private void TransactionError(string message)
        {
            RollbackTransactionLock();
            throw new DataErrorException(message);
        }

        /// <summary>
        /// <see cref="IElementStorage.Ident"/>
        /// </summary>
        string IElementProvider.Ident
        {
            get
            {
                StorageInfo storageInfo = ReadStorageInfo(heap);
                return storageInfo.StorageGuid.ToString();
            }
        }

        /// <summary>
        /// <see cref="IElementStorage.LatestVersion"/>
        /// </summary>
        ElementVersion IElementProvider.LatestVersion
        {
            // Version is defined by file storage itself
            get
            {
                ElementVersion currentVersion;
                long tempConHeapIndex;
                ReadStorageHeader(out currentVersion, out tempConHeapIndex);
                return currentVersion;
            }
        }

        /// <summary>
        /// <see cref="IElementStorage.StoreElementData"/>
        /// </summary>
        ElementVersion IElementProvider.StoreElementData(IElementData elementData)
        {
            if (access == FileStorageAccessEnum.ReadOnlyAccess) throw new RepositoryException("for read only files storing data is not possible");

            // version checking
            ElementVersion actualVersion;
            if (!transactionLock)
            {
                long tempConHeapIndex;
                ReadStorageHeader(out actualVersion, out tempConHeapIndex);
                actualVersion += 1;
            }
            else
            {
                // Inside a lock every call reuses transactionVersion + 1, because the header is
                // only rewritten in Unlock. All changesets of one transaction therefore share one
                // version.
                actualVersion = transactionVersion + 1;
            }

            // Owner types and delete infos are written under the same version as the elements.
            StoreNewGuids(elementData, actualVersion);
            StoreDeleteInfos(elementData, actualVersion);

            // split changeset elements for each type
            Hashtable typeElements = new Hashtable();
            foreach (Element element in elementData)
            {
                if (!element.IsModified) continue;
                if (!typeElements.Contains(element.TypeCode))
                {
                    ArrayList list = new ArrayList();
                    list.Add(element);
                    typeElements.Add(element.TypeCode, list);
                }
                else ((ArrayList)typeElements[element.TypeCode]).Add(element);
            }

            // create streams for each type and store them in typestreams (added type versions
            foreach (DictionaryEntry de in typeElements)
            {
                ClusterStream idStream;
                ClusterStream contentStream;
                ArrayList typeInfos = typeDictionary[de.Key] as ArrayList;
                if (typeInfos == null)
                {
                    idStream = new ClusterStream(heap);
                    contentStream = new ClusterStream(heap);
                }
                else
                {
                    // Existing types continue from their newest heads, while a new type starts
                    // fresh streams.
                    TypeStreamInfo lastInfo = (TypeStreamInfo)((ArrayList)typeDictionary[de.Key])[0];
                    idStream = new ClusterStream(heap, lastInfo.IdIndex);
                    contentStream = new ClusterStream(heap, lastInfo.ContentIndex);
                }

                WriteElementData((ArrayList)de.Value, idStream, contentStream);

                AddTypeVersionInfo((TypeCode)de.Key, actualVersion, idStream, contentStream, true);
            }

            heap.Flush();

            // this section is performed, after all data has been stored!
            if (!transactionLock)
            {
                typeStream.SeekOrigin();
                // This header write is the commit point: Open and Lock take the version and type
                // stream index from offset 0, so the data appended above cannot be reached until
                // this line runs. The flush above pushes that data out before the header names it.
                WriteStorageHeader(actualVersion, typeStream.MemoryIndex);
                heap.Flush();
                elementData.AcceptChanges();
            }
            else transactionData.Add(elementData);

            return actualVersion;
        }

        /// <summary>
        /// <see cref="IElementStorage.ValidateElementData"/>
        /// </summary>
        void IElementProvider.ValidateElementData(IElementData elementData)
        {
        }

        /// <summary>
        /// <see cref="IElementStorage.GetElementData"/>
        /// </summary>
        IElementData IElementProvider.GetElementData(ISetKey setKey, out ElementVersion transactionVersion, out bool prefetched)
        {
            if (!setKey.HasStyle(SetStyle.TypeSet))
            {
                throw new RepositoryException(
                    "Unsupported set style provided for reading data! " +
                    "- 'SetStyle.TypeSet' expected! " +
                    "Erroneous SetKey: " + ((SetKey)setKey).DebugInfo);
            }

            // This is the last committed or locked version, not the version of the returned data.
            transactionVersion = this.transactionVersion;
            prefetched = false;

            ElementSet result = null;
            if (typeDictionary.Contains(setKey._TypeCode))
            {
                ArrayList typeInfos = typeDictionary[setKey._TypeCode] as ArrayList;

                // scan for version
                int index = 0;
                // Type infos are kept newest first, so the scan stops at the newest entry that is
                // not above the requested version.
                while (((TypeStreamInfo)typeInfos[index]).Version > setKey._Version)
                    if (++index >= typeInfos.Count) break;

                // extract version info
                if (index < typeInfos.Count)
                {
                    TypeStreamInfo typeInfo = (TypeStreamInfo)typeInfos[index];

                    ElementVersion toVersion = typeInfo.Version;
                    ElementVersion fromVersion;
                    // fromVersion to toVersion is the span in which this set stays valid. Example:
                    // entries for versions 9, 5 and 2 with a request for 7 select index 1, which
                    // gives toVersion 5 and fromVersion 9 - 1 = 8. A Latest request, or a hit on
                    // the newest entry, extends the span to the current transaction version.
                    if (setKey._Version == ElementVersion.Latest || index == 0)
                        fromVersion = this.transactionVersion;
                    else
                        fromVersion = ((TypeStreamInfo)typeInfos[index - 1]).Version - 1;

                    ClusterStream idStream = new ClusterStream(heap, typeInfo.IdIndex);

                    result = new ElementSet(setKey, false, fromVersion, toVersion, syncRoot);
                    ReadElementData(setKey, result, idStream);
                }
            }
            // An unknown type, or one whose entries are all newer than requested, yields an empty
            // set.
            if (result == null) result = new ElementSet(setKey, false, syncRoot);
            return result;
        }

        /// <summary>
        /// <see cref="IElementStorage.GetElementData"/>
        /// </summary>
        ElementResult IElementProvider.GetElementData(params ISetKey[] setKeys)
        {
            ElementVersion version;
            bool prefetched;
            IElementData[] elementData = new IElementData[setKeys.Length];
            for (int i = 0; i < setKeys.Length; i++)
                elementData[i] = ((IElementProvider)this).GetElementData(setKeys[i], out version, out prefetched);

            return new ElementResult(elementData, this.transactionVersion, syncRoot);
        }

        /// <summary>
        /// <see cref="IElementStorage.Invalidate"/>
        /// </summary>
        void IElementProvider.Invalidate()
        {
            // Read-only storages pass true to the heap.
            if (heap != null) heap.Invalidate(access == FileStorageAccessEnum.ReadOnlyAccess);
        }
        #endregion

        /// <summary>
        /// Encrypt or re-encrypt a file storage. The file is copied block by block after being decrypted and re-encrypted.
        /// </summary>
        /// <param name="fileName">The existing file name.</param>
        /// <param name="newFileName">The new file name.</param>
        /// <param name="externalFileEncryption">Optional customer-specific extra encryption support, beyond
        /// the default encryption implemented in FileStorage. This extra encryption must be the
        /// same when the file is created and every time it is re-opened, and multiple instances of FileStorage using
        /// the same file must also provide the same external encryption.</param>
        public static bool EncryptFile(string fileName, string newFileName, IBlockEncryption externalFileEncryption = null)
        {
            // Returns false when the file is missing, cannot be read as a storage, or is already
            // version 5. The source file is only read.
            FileInfo file = new FileInfo(fileName);
            if (!file.Exists)
            {
                return false;
            }

            Stream stream1 = null;
            StorageInfo info;
            try
            {
                stream1 = CreateStorageStream(fileName, FileStorageAccessEnum.DirectFileAccess);

                ClusterHeap heap1 = new ClusterHeap(stream1, long.MaxValue, DefaultClusterSize);
                info = ReadStorageInfo(heap1);
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("exception occurred {0}\n{1}", ex.Message, ex.StackTrace);
                if (stream1 != null)
                {
                    stream1.Close();
                }
                return false;
            }

            if (info.CompatibilityVersion == UnencryptedStorageCompatibilityVersion)
            {
                Logger.InfoFormat("start encrypting file '{0}' to '{1}'", fileName, newFileName);
                // The copy's header carries version 5, so Open selects the default encryption for
                // it.
                info.CompatibilityVersion = EncryptedStorageCompatibilityVersion;

                // Re-encrypt each block.
                using (Stream tempStream = CreateStorageStream(newFileName, FileStorageAccessEnum.DirectFileAccess))
                {
                    var unencryptedEncryption = FileStorage.GetEncryption(false, externalFileEncryption);
                    var encryptedEncryption = FileStorage.GetEncryption(true, externalFileEncryption);

                    // Copies whole 16384-byte clusters. The same external encryption is used for
                    // reading and writing, so only the default layer is added.
                    for (long i = 0; i < file.Length; i = i + info.ClusterSize)
                    {
                        ClusterHeap.DataCluster cluster = ClusterHeap.ReadCluster(stream1, unencryptedEncryption, i);

                        ClusterHeap.WriteCluster(tempStream, encryptedEncryption, cluster);

                        if (i == 0)
                        {
                            // Open reads the storage info before any encryption is set, so it is
                            // written straight to the stream after the first cluster.
                            WriteStorageInfo(tempStream, info);
                        }
                    }

                    tempStream.Flush();
                }

                stream1.Close();
                Logger.InfoFormat("finish encrypting file '{0}' to '{1}'", fileName, newFileName);
                return true;
            }
            else
            {
                Logger.InfoFormat("the file '{0}' is already encrypted. The file '{1}' is not created.", fileName, newFileName);
                stream1.Close();
                return false;
            }
        }

        /// <summary>
        /// Handle for optional custom extra encryption and the default encryption selected by the storage compatibility version.
        /// </summary>
        /// <param name="defaultEncryptionEnabled">Determined by the storage compatibility version.</param>
        /// <param name="externalFileEncryption">Customer-specific external encryption.</param>
        private static IBlockEncryption GetEncryption(bool defaultEncryptionEnabled, IBlockEncryption externalFileEncryption)
        {
            // Version 5 files get the default block encryption. The external encryption, when
            // given, is layered with it or used alone; version 4 without external encryption
            // yields null.
            IBlockEncryption defaultEncryption = defaultEncryptionEnabled ? new ElementsDefaultBlockEncryption() : null;
            if (externalFileEncryption != null && defaultEncryption != null)
            {
                return new CompoundBlockEncryption(externalFileEncryption, defaultEncryption);
            }
            return externalFileEncryption ?? defaultEncryption;
        }

        /// <summary>
        /// Writes a new storage id into an existing file storage.
        /// </summary>
        /// <param name="newFileName">The specified file storage name.</param>
        /// <param name="storageId">The id of the storage.</param>
        public Boolean SetNewStorageId(String newFileName, Guid storageId)
        {
            // Keeps the existing cluster size and compatibility version; only the guid at offset
            // 256 changes. Returns false when the file is missing or is not a valid storage.
            FileInfo file = new FileInfo(newFileName);
            if (!file.Exists)
            {
                return false;
            }

            Stream stream1 = null;
            StorageInfo info;
            try
            {
                stream1 = CreateStorageStream(newFileName, FileStorageAccessEnum.DirectFileAccess);

                ClusterHeap heap1 = new ClusterHeap(stream1, long.MaxValue, DefaultClusterSize);
                info = ReadStorageInfo(heap1);
                info.StorageGuid = storageId;
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("exception occurred {0}\n{1}", ex.Message, ex.StackTrace);
                if (stream1 != null)
                {
                    stream1.Close();
                }
                return false;
            }

            long i = 0;
            ClusterHeap.DataCluster cluster = ClusterHeap.ReadCluster(stream1, null, i);
            ClusterHeap.WriteCluster(stream1, null, cluster);

            WriteStorageInfo(stream1, info);
            stream1.Flush();
            stream1.Close();
            return true;
        }

        /// <summary>
        /// Returns the filename.
        /// </summary>
        public string FileName
        {
            get { return this.fileName; }
        }

        /// <summary>
        /// Returns the length in bytes of the stream the storage uses.
        /// </summary>
        public long DataSize
        {
            // Requires an open storage.
            get { return heap.Stream.Length; }
        }

        #region Dispose pattern

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ((IElementProvider)this).Invalidate();
                this.Close();
                this.DisposeMemoryMapping();
            }
        }

        private void DisposeMemoryMapping()
        {
            if (this.mappedFileStream != null)
            {
                this.mappedFileStream.Dispose();
                this.mappedFileStream = null;
            }

            if (this.mappedFile != null)
            {
                this.mappedFile.Dispose();
                this.mappedFile = null;
            }
        }
        #endregion

        /// <summary>
        /// Serialized as 20 bytes: the 16-byte owner guid, then a 4-byte word whose sign bit is the
        /// UnDeleted flag and whose low 31 bits hold the version.
        /// </summary>
        private struct DeleteInfo
        {
            public ObjectId OwnerId;
            public bool UnDeleted;
            public ElementVersion Version;

            internal const int SerializedSize = 20; // bytes

            public DeleteInfo(ObjectId ownerId, bool undeleted, ElementVersion version)
            {
                OwnerId = ownerId;
                UnDeleted = undeleted;
                Version = version;
            }

            internal DeleteInfo(ClusterStream deleteInfoStream)
            {
                byte[] buffer = new byte[DeleteInfo.SerializedSize];

                // read contained deleteInfo
                deleteInfoStream.Read(buffer, 0, buffer.Length);
                OwnerId = new ObjectId(buffer, 0, TypeCode.Null);
                int flags = BitConverter.ToInt32(buffer, 16);
                // Only the low 31 bits of the version survive the round trip.
                Version = (ElementVersion)(flags & Int32.MaxValue);
                UnDeleted = (flags & Int32.MinValue) == Int32.MinValue;
            }

            internal void AppendToStream(ClusterStream deleteInfoStream)
            {
                int flags = (int)Version;
                if (UnDeleted) flags |= Int32.MinValue;
                deleteInfoStream.Append(OwnerId.Guid, 0, 16);
                deleteInfoStream.Append(BitConverter.GetBytes(flags), 0, 4);
            }
        }

        /// <summary>StorageInfo holds the information stored in the storage file header.</summary>
        [SuppressMessage("Microsoft.Compatibility", "CA1049:TypesThatOwnNativeResourcesShouldBeDisposable")]
        public struct StorageInfo
        {
            public Int32 ClusterSize;
            public Int32 CompatibilityVersion;
            public Guid StorageGuid;
        }

        private static readonly ILog Logger = LogManager.GetLogger(typeof(FileStorage));

        private MemoryMappedFileWin32 mappedFile;
        private Stream mappedFileStream;
    }
}
