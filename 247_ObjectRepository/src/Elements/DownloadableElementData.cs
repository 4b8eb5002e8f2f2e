/*
 * Splits an element set into byte portions of bounded size for transfer, and rebuilds such
 * portions on the receiving side. GetFirstPortion serializes the set header and keeps the element
 * array. Each later GetNextPortion call appends element headers and contents to a reused in-memory
 * writer, cuts the output near PortionSize, and carries any overflow in remainingStream into the
 * next call. A portion shorter than PortionSize resets the state, so later calls return an empty
 * array until GetFirstPortion is called again. The static Download pulls portions from a provider
 * service, joins them and parses them back into an ElementSet.
 */
using System;
using System.IO;
using ObjectRepository.Storage;
using ObjectRepository.Types;


namespace ObjectRepository.Elements
{
    /// <summary>
    /// holds iformation about downloadable element sets
    /// </summary>
    internal class DownloadableElementData : IDisposable
    {
        /// <summary>
        ///Portionsize is set to 256K minus a reserve of 256 bytes
        /// </summary>
        public const int PortionSize = 256 * 1024 - portionReserve;
        /// <summary>
        /// With this reserve, PortionSize is 262144 - 256 = 261888 bytes.
        /// </summary>
        const int portionReserve = 256;

        Element[] elements;
        /// <summary>
        /// Index of the next element to serialize; -1 means the set header has not yet been written
        /// into a portion.
        /// </summary>
        int startElement;
        byte[] header;
        MemoryStream writerStream;
        BinaryWriter writer;
        /// <summary>
        /// Bytes produced past a portion boundary, emitted first by the next GetNextPortion call.
        /// </summary>
        MemoryStream remainingStream = new MemoryStream();

        public DownloadableElementData()
        {
            writerStream = new MemoryStream();
            writer = new BinaryWriter(writerStream);
            Reset();
        }

        /// <summary>
        /// With elements null, GetNextPortion returns an empty array until GetFirstPortion starts a
        /// new transfer.
        /// </summary>
        void Reset()
        {
            writerStream.SetLength(0);
            remainingStream.SetLength(0);


            elements = null;
            header = null;
            startElement = 0;
        }



        /// <summary>
        /// Only ElementSet is accepted, anything else throws RepositoryException. The header is
        /// captured once here; startElement -1 makes the following GetNextPortion call write it
        /// first.
        /// </summary>
        public byte[] GetFirstPortion(IElementData elementData)
        {
            startElement = -1;
            remainingStream.SetLength(0);

            if(!(elementData is ElementSet))
                throw new RepositoryException(elementData.GetType().Name +" not supported!");

            writerStream.SetLength(0);
            ((ElementSet)elementData).GetHeaderData(writer);
            writer.Flush();
            header = writerStream.ToArray();

            elements = (Element[])((ElementSet)elementData).Data;

            return GetNextPortion();
        }

        public byte[] GetNextPortion()
        {
            if (elements == null)
                return new byte[0];

            writerStream.SetLength(0);

            if (startElement < 0)
            {
                writer.Write(header);
                writer.Flush();
                startElement = 0;
            }

            int length;
            byte[] portion;
            int remainingLength;
            byte[] remainingBuffer;

            // Leftover bytes come first. If they fill exactly one portion they are returned alone.
            // If they are shorter, they are copied into the writer so elements can fill the rest.
            // If they are longer, the first PortionSize bytes are returned and the tail stays for
            // the next call.
            if (remainingStream.Length > 0)
            {
                remainingStream.Position = 0;
                if (remainingStream.Length <= PortionSize)
                {

                    //everything within one portion
                    length = (int)remainingStream.Length;
                    portion = new byte[length];
                    remainingStream.Read(portion, 0, length);
                    remainingStream.SetLength(0);
                    if (length == PortionSize)
                        return portion;
                    writer.Write(portion);
                    writer.Flush();
                }
                else
                {
                    portion = new byte[PortionSize];
                    remainingStream.Read(portion, 0, PortionSize);
                    remainingLength = ((int)remainingStream.Length - PortionSize);
                    remainingBuffer = new byte[remainingLength];
                    remainingStream.Read(remainingBuffer, 0, remainingLength);
                    remainingStream = new MemoryStream(remainingBuffer);

                    if (portion.Length < PortionSize)
                        Reset();

                    return portion;
                }
            }

            Element element;

            while (startElement < elements.Length)
            {
                element = elements[startElement];
                element.GetHeaderData(writer);
                writer.Flush();
                
                startElement++;

                // Marks where this element's header ends, counting everything already written into
                // this portion.
                length = (int)writerStream.Position;

                if (element.Content != null && element.Content.Length > 0)
                {
                    writer.Write(element.Content);
                    writer.Flush();
                }

                // Example: 200000 bytes already written, a header ending at 200100 and 100000
                // content bytes give position 300100. The cut is made at 261888, and the remaining
                // 38212 bytes go to remainingStream.
                if (writerStream.Position > PortionSize)
                {
                    // If the header itself ends beyond PortionSize, the cut falls at the header's
                    // end, so this portion is larger than PortionSize.
                    if (length < PortionSize)
                        length = PortionSize;

                    writerStream.Position = 0;
                    portion = new byte[length];
                    writerStream.Read(portion, 0, length);
                    remainingLength = ((int)writerStream.Length - length);
                    remainingBuffer = new byte[remainingLength];
                    writerStream.Read(remainingBuffer, 0, remainingLength);
                    remainingStream = new MemoryStream(remainingBuffer);

                    if (portion.Length < PortionSize)
                        Reset();

                    return portion;
                }
            }

            //rest of element
            length = (int)writerStream.Position;
            writerStream.Position = 0;
            byte[] lastPortion;
            lastPortion = new byte[length];
            writerStream.Read(lastPortion, 0, length);
            // A short last portion ends the transfer. An exactly full one keeps the state, so the
            // next call returns an empty array and then resets.
            if (lastPortion.Length < PortionSize)
                Reset();
            return lastPortion;

        }

        

        /// <summary>
        /// downloads a replica element set
        /// </summary>
        /// <param name="syncRoot">replication root for the replica</param>
        /// <param name="elementProviderService">master side component that provides access to the requested element set</param>
        /// <param name="transactionVersion">European version</param>
        public static IElementData Download(object syncRoot, ISetKey setKey, IElementProviderService elementProviderService, out ElementVersion transactionVersion, out bool prefetched)
        {
            //getFirstPortion ist die aufzurufende methode, nächsten bloecke in ElementDAta
            bool lastPortion; bool[] prefetchedSets;
            // Only one key is requested, so the prefetched flag is read from the first entry of
            // the returned array. A null first portion yields a null result.
            byte[][] portion = elementProviderService.GetFirstPortion(new ISetKey[] { setKey }, out transactionVersion, out prefetchedSets, out lastPortion);
            prefetched = prefetchedSets[0];
            if (portion == null )
                return null;

            MemoryStream ms = new MemoryStream();
            
            
            foreach (byte[] data in portion) ms.Write(data, 0, data.Length);

            
            
         
            // Portions are appended in order until the one flagged lastPortion.
            while(!lastPortion)
            {
                portion = elementProviderService.GetNextPortion(out lastPortion);
                if (portion != null) foreach (byte[] data in portion) ms.Write(data, 0, data.Length);
            }
            
            // Rewinds so the ElementSet constructor reads the joined bytes from the start.
            ms.Position = 0;
            ElementSet elementset = new ElementSet(new BinaryReader(ms),syncRoot);
            return elementset;
            


           
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only managed streams are released, so nothing is done when called with false.
            if (!disposing)
                return;

            writer.Close();
            writerStream.Dispose();
            elements = null;
            remainingStream.Dispose();
        }

        #endregion
    }
}
