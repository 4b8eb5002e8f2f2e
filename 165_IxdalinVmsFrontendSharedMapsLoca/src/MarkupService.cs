/*
 * Places picture and text markup elements on an ActiveX map viewer and repaints the screen areas
 * they cover. Image streams are copied into global memory and cached by id. Picture elements draw
 * from that cache, so a stream must be added under an id before a picture using that id is
 * created, or nothing is drawn. Text elements are sized by measuring their string against their
 * parent element and are created from XML. Position, background, visibility and removal changes
 * invalidate a screen rectangle derived from world coordinates, using a ratio and margin
 * recomputed on each zoom change; Dispose unhooks that handler and releases every cached stream.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using AxSCVIEWERLib;
using Ixdalin.Vms.Frontend.Shared.Maps.Interfaces;
using Ixdalin.Win32;

namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
    /// <summary>
    /// Every viewer call goes through element handles, so an element's Handle must come from one of
    /// the Draw methods before the other members are used on it.
    /// </summary>
    internal class MarkupService : IMarkupService, ITextElementService, IElementService, IDisposable
    {
        private const string PICTUREELEMENTNOTADDED = "Picture element not added.";
        private const string TEXTELEMENTNOTADDED = "Text element not added.";
        private const string CREATESTREAMERROR = "CreateStreamOnHGlobal failed.";
        private const string TEXTFONTNAME = "ms shell dlg";
        /// <summary>
        /// Used twice: as a pixel margin scaled by zoom when invalidating, and in BringToView as a
        /// multiple of the element's world width.
        /// </summary>
        private const int INVALIDATEAREAMARGIN = 5;
        /// <summary>
        /// Turns the viewer's ZoomFactor into a value compared against 1, for example 0.03 becomes
        /// 3.
        /// </summary>
        private const int INVERSEPERCENTAGE = 100;
        /// <summary>
        /// A text element's height is 0.4 of its parent's height.
        /// </summary>
        private const double HOTSPOTHEIGHTRATIO = 0.4;
        /// <summary>
        /// The gap between a text element and its parent is 0.2 of the text height.
        /// </summary>
        private const double ALIGNMENTFACTOR = 0.2;

        private readonly AxScviewer axScviewer;

        private bool disposed;
        /// <summary>
        /// Pixels added to each invalidated rectangle; it stays 0 until the first zoom change.
        /// </summary>
        private int areaOffset;

        /// <summary>
        /// Owns each cached stream together with the global memory handle behind it; both are
        /// released only through DisposeStream.
        /// </summary>
        private Dictionary<string, CacheEntry> detectorTypeIdToStream = new Dictionary<string, CacheEntry>();

        /// <summary>
        /// World units per screen pixel along X, kept at 1 until a zoom change computes it or when
        /// the on-screen distance is zero.
        /// </summary>
        private double worldToScreenRatio = 1;

        public MarkupService(AxScviewer axScviewer)
        {
            this.axScviewer = axScviewer;
            this.axScviewer.ZoomChanged += OnViewerZoomChanged;
        }

        /// <summary>
        /// The getter builds a new dictionary holding only the streams. The setter replaces the
        /// cache with entries whose buffer handle is IntPtr.Zero, so those streams are not copied
        /// and DisposeStream passes a zero handle to GlobalFree.
        /// </summary>
        internal Dictionary<string, IStream> DetectorTypeIdToStream
        {
            get => detectorTypeIdToStream.ToDictionary(s => s.Key,
                s => s.Value.Stream);

            set
            {
                detectorTypeIdToStream = value.ToDictionary(s => s.Key,
                    s => new CacheEntry(s.Value, IntPtr.Zero));
            }
        }

        /// <summary>
        /// If no stream is cached under imageStreamId, the element is returned without a viewer
        /// handle and nothing is drawn. The background is not sent to the viewer here; it is
        /// applied only when the element is redrawn.
        /// </summary>
        public IPictureElement CreatePictureElement(
            string imageStreamId,
            uint backgroundColor,
            double worldWidth,
            double worldHeight,
            double x,
            double y)
        {
            var pictureElement = new PictureElement(
                this,
                new MarkupPosition(
                    new PointD(x, y),
                    worldWidth,
                    worldHeight),
                new MarkupBackground(true, backgroundColor), imageStreamId);

            DrawPictureElementOnViewer(
                pictureElement,
                TryGetStream(imageStreamId));

            return pictureElement;
        }

        /// <summary>
        /// The position is worked out from the parent before the element exists; the viewer handle
        /// is assigned while drawing.
        /// </summary>
        public ITextElement CreateTextElement(
            string text,
            uint backgroundColor,
            IElement parentElement,
            bool invalidateRegion)
        {
            var markupPosition = GetTextElementMarkupPosition(text, parentElement);
            var background = new MarkupBackground(true, backgroundColor);
            var textElement = new TextElement(
                this,
                markupPosition,
                background,
                text,
                parentElement);

            DrawTextElementOnViewer(textElement, invalidateRegion);

            return textElement;
        }

        /// <summary>
        /// Only the viewer's element is deleted; the element object keeps its old Handle until it
        /// is drawn again.
        /// </summary>
        public void Remove(IElement element, bool invalidate)
        {
            axScviewer.MarkupDeleteElement(element.Handle);

            if (invalidate)
            {
                InvalidateElement(element.Position);
            }
        }

        public int GetCurrentPage() => axScviewer.CurrentPage;

        /// <summary>
        /// Example: a world width of 10 gives a width offset of 50. A viewer of 800x600 gives a
        /// height ratio of 0.75 and a height offset of 37.5. The view then spans 100 units in X and
        /// 75 in Y, centred on the element's top-left point, with Convert.ToInt32 rounding half to
        /// even.
        /// </summary>
        public void BringToView(IElement element)
        {
            var heightToWidthRatio =
                Convert.ToDouble(axScviewer.Height) / Convert.ToDouble(axScviewer.Width);

            var widthOffset = element.WorldWidth * INVALIDATEAREAMARGIN;
            var heightOffset = widthOffset * heightToWidthRatio;

            var startWorldX = Convert.ToInt32(element.TopLeftWorldX - widthOffset);
            var endWorldX = Convert.ToInt32(element.TopLeftWorldX + widthOffset);
            var startWorldY = Convert.ToInt32(element.TopLeftWorldY - heightOffset);
            var endWorldY = Convert.ToInt32(element.TopLeftWorldY + heightOffset);

            axScviewer.SetViewRect(startWorldX, startWorldY, endWorldX, endWorldY);
        }

        /// <summary>
        /// The element is deleted and then recreated, so it gets a new handle. Pictures also have
        /// their stored background applied again.
        /// </summary>
        public void Redraw(IElement element, bool invalidate = true)
        {
            Remove(element, invalidate);
            switch (element.ElementKind)
            {
                case ElementKind.Picture:
                    var pictureElement = element as IPictureElement;
                    DrawPictureElementOnViewer(pictureElement,
                        TryGetStream(pictureElement.ImageStreamId),
                        true,
                        invalidate);
                    break;

                case ElementKind.Text:
                    DrawTextElementOnViewer((ITextElement)element, invalidate);
                    break;

                default:
                    // Reached only after Remove, so an unknown kind leaves the element deleted
                    // from the viewer.
                    throw new ArgumentOutOfRangeException(string.Empty);
            }
        }

        public void SetMarkupPosition(IElement element, MarkupPosition position)
        {
            var initialPosition = element.Position;

            axScviewer.MarkupSetPosition(element.Handle, position.X1, position.Y1, position.X2, position.Y2);
            // The stored position is read back from the viewer rather than copied from the
            // argument.
            element.Position = GetMarkupPosition(element);

            // Both the old and new areas are repainted, so the element's previous image is erased.
            InvalidateElement(initialPosition);
            InvalidateElement(element.Position);
        }

        public MarkupPosition GetMarkupPosition(IElement element)
        {
            double x1 = 0, y1 = 0, x2 = 0, y2 = 0;

            axScviewer.MarkupGetPosition(element.Handle, ref x1, ref y1, ref x2, ref y2);

            return new MarkupPosition(x1, y1, x2, y2);
        }

        public void SetMarkupBackground(IElement element, MarkupBackground background, bool invalidate = true)
        {
            axScviewer.MarkupSetElementBg(
                element.Handle,
                background.IsOpaque,
                background.Color);

            // The element's Background is updated only after the viewer call returns.
            element.Background = background;

            if (invalidate)
            {
                InvalidateElement(element.Position);
            }
        }

        public void SetMarkupVisibility(IElement element, bool isVisible)
        {
            // Convert.ToInt32 maps true to 1 and false to 0.
            axScviewer.set_MarkupElementState(element.Handle, Convert.ToInt32(isVisible));
            InvalidateElement(element.Position);
        }

        /// <summary>
        /// Mirrors Y against the file extent's height. For example, a height of 1000 and a CenterY
        /// of 200 give 800. X is passed through, and the extent's width is not used.
        /// </summary>
        public PointD ConvertWorldPositionToTopLeftPosition(PointD worldPointD)
        {
            var width = 0;
            var height = 0;
            axScviewer.GetFileExtent(ref width, ref height);

            var newY = height - worldPointD.CenterY;
            return new PointD(worldPointD.CenterX, newY);
        }

        // world coordinate system in SCViewer has its origin in the upper-left corner of the image.
        // (0,0) ----->
        // |
        // |
        // v
        public void GetViewRect(ref int worldX1, ref int worldY1, ref int worldX2, ref int worldY2)
        {
            var viewerWidth = axScviewer.Width;
            var viewerHeight = axScviewer.Height;

            // User's view of the map may be positioned in a completely arbitrary way so we first
            // need to translate the UI's visible area into a world coordinates which live in the map space.
            axScviewer.ScreenToWorld(0, 0, ref worldX1, ref worldY1);
            axScviewer.ScreenToWorld(viewerWidth, viewerHeight, ref worldX2, ref worldY2);

            // The screen corners can map to world points in either order, so both axes are swapped
            // until X1 <= X2 and Y1 <= Y2.
            if (worldX1 > worldX2)
            {
                var temp = worldX1;
                worldX1 = worldX2;
                worldX2 = temp;
            }

            if (worldY1 > worldY2)
            {
                var temp = worldY1;
                worldY1 = worldY2;
                worldY2 = temp;
            }
        }
        
        /// <summary>
        /// The stream is copied into memory owned by this class before caching. Dictionary.Add
        /// throws if the id is already cached.
        /// </summary>
        public void AddStreamToViewerCache(string imageStreamId, IStream imageStream)
        {
            var cachedStream = CloneStream(imageStream);

            detectorTypeIdToStream.Add(imageStreamId, cachedStream);
        }

        /// <summary>
        /// DisposeStream already removes the entry, so the second Remove does nothing. An unknown
        /// id is ignored.
        /// </summary>
        public void RemoveStreamFromViewerCache(string imageStreamId)
        {
            DisposeStream(imageStreamId);
            detectorTypeIdToStream.Remove(imageStreamId);
        }

        /// <summary>
        /// Example: a position 40 world units wide at a ratio of 2 gives 20 px, plus an areaOffset
        /// of 5 for 25. With the centre at screen X 100, the left edge is 100 - 12 = 88 because of
        /// integer division.
        /// </summary>
        public Rectangle GetScreenRegion(MarkupPosition position)
        {
            var center = 0;
            var middle = 0;

            // CenterX/CenterY are the center of the original point of the hotspot.
            axScviewer.WorldToScreen(Convert.ToInt32(position.CenterX), Convert.ToInt32(position.CenterY), ref center, ref middle);

            var widthRegion = (int)Math.Ceiling(position.GetWidth() / worldToScreenRatio) + areaOffset;
            var heightRegion = (int)Math.Ceiling(position.GetHeight() / worldToScreenRatio) + areaOffset;

            var leftPosition = center - (widthRegion / 2);
            var topPosition = middle - (heightRegion / 2);

            return new Rectangle(leftPosition, topPosition, widthRegion, heightRegion);
        }
        
        /// <summary>
        /// Recomputes the two values GetScreenRegion relies on. A zoom value of 1 or less keeps the
        /// margin at 5 px, while 3 gives 15 px.
        /// </summary>
        private void OnViewerZoomChanged(object sender, EventArgs e)
        {
            var zoomFactor = axScviewer.ZoomFactor * INVERSEPERCENTAGE;
            var scale = zoomFactor > 1 ? zoomFactor : 1;
            areaOffset = (int)(INVALIDATEAREAMARGIN * scale);

            // Determine a 0,0 position on the screen to reference the coordinate-system orientation
            var worldX1 = 0;
            var worldY1 = 0;
            axScviewer.WorldToScreen(0, 0, ref worldX1, ref worldY1);

            // Derive the screen position of the right edge of the file extent
            var worldX2 = 0;
            var worldX3 = 0;
            var worldY2 = 0;
            var worldY3 = 0;
            // worldX3 receives the file's width; worldY2 is filled but not used.
            axScviewer.GetFileExtent(ref worldX3, ref worldY2);
            axScviewer.WorldToScreen(worldX3, 0, ref worldX2, ref worldY3);

            // Calculate the ratio between the world width of the file extent and its width on screen.
            var worldToScreenDistance = Math.Abs(worldX2 - worldX1);
            // Example: a file width of 2000 spanning 500 screen pixels gives 4 world units per
            // pixel.
            worldToScreenRatio = worldToScreenDistance != 0 ? (double)worldX3 / worldToScreenDistance : 1;
        }
        
        public void InvalidateViewer(Rectangle updateRegion) => axScviewer.Invalidate(updateRegion);

        public void InvalidateViewer(Region updateRegion) => axScviewer.Invalidate(updateRegion);

        public void InvalidateViewer() => axScviewer.Invalidate();

        /// <summary>
        /// Only the stored position is refreshed; nothing is invalidated here.
        /// </summary>
        public void SetText(ITextElement element, string text)
        {
            axScviewer.set_MarkupElementText(element.Handle, text);
            element.Position = GetMarkupPosition(element);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// disposed is set in finally, so a failing release is not retried by a later Dispose call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            try
            {
                if (disposing)
                {
                    //Remove viewer event
                    axScviewer.ZoomChanged -= OnViewerZoomChanged;

                    //Free IStream
                    foreach (var key in detectorTypeIdToStream.Keys.ToList())
                    {
                        DisposeStream(key);
                    }
                }
            }
            finally
            {
                disposed = true;
            }
        }

        /// <summary>
        /// A missing stream makes this a silent no-op, which leaves the element without a handle.
        /// </summary>
        private void DrawPictureElementOnViewer(
            IPictureElement pictureElement,
            IStream imageStream,
            bool drawBackGround = false,
            bool invalidate = true)
        {
            if (imageStream == null)
            {
                return;
            }

            var newPictureHandler = 0;

            var returnCode = axScviewer.MarkupCreatePictureFromStream(
                imageStream,
                pictureElement.Position.X1,
                pictureElement.Position.Y1,
                pictureElement.Position.X2,
                pictureElement.Position.Y2,
                pictureElement.ImageStreamId,
                ref newPictureHandler);

            // A return code of 0 from the viewer means the picture was not created.
            if (returnCode == 0)
            {
                throw new InvalidOperationException(PICTUREELEMENTNOTADDED);
            }

            pictureElement.Handle = newPictureHandler;

            if (drawBackGround)
            {
                // The background update skips its own repaint because a single invalidation
                // follows.
                SetMarkupBackground(pictureElement, pictureElement.Background, invalidate: false);
            }

            if (invalidate)
            {
                InvalidateElement(pictureElement.Position);
            }
        }

        private void DrawTextElementOnViewer(
            ITextElement textElement,
            bool isInvalidateRegion)
        {
            var xmlText = textElement.GetXml();
            var newElementHandle = 0;

            // The viewer signals failure with 0; the element is then left without a handle.
            if (axScviewer.MarkupCreateFromXMLEx(xmlText, ref newElementHandle) == 0)
            {
                throw new InvalidOperationException(TEXTELEMENTNOTADDED);
            }

            textElement.Handle = newElementHandle;

            // Text elements always get their background applied, unlike first-time picture draws.
            SetMarkupBackground(textElement, textElement.Background, invalidate: false);

            if (isInvalidateRegion)
            {
                InvalidateElement(textElement.Position);
            }
        }

        private void InvalidateElement(MarkupPosition position)
        {
            var region = GetScreenRegion(position);
            InvalidateViewer(region);
        }

        /// <summary>
        /// The stream reference is released before its global memory is freed, and the entry is
        /// dropped so a later lookup finds nothing.
        /// </summary>
        private void DisposeStream(string typeId)
        {
            if (detectorTypeIdToStream.TryGetValue(typeId, out var entry))
            {
                // Release usage of the stream for the viewer
                Marshal.ReleaseComObject(entry.Stream);

                // Remove the piece of memory that the mapbuffer allocated.
                Kernel.GlobalFree(entry.BufferHandle);

                // Remove the stream, to ensure re-creation when required.
                detectorTypeIdToStream.Remove(typeId);
            }
        }

        /// <summary>
        /// Rewinds the input and reads it in chunks into a MemoryStream until a read returns 0
        /// bytes. It then copies the bytes into a GlobalAlloc block and wraps that block in a new
        /// stream. The input is left positioned at its end.
        /// </summary>
        private static CacheEntry CloneStream(IStream input)
        {
            using (var memStream = new MemoryStream())
            {
                // One chunk of 32767 bytes per Read call.
                var buffer = new byte[32767]; // 32 KB - 1b max for CLR
                var readBuffer = IntPtr.Zero;
                int bytesRead;

                // The zero pointer means the new seek position is not reported back.
                input.Seek(0L, (int)SeekOrigin.Begin, IntPtr.Zero);

                try
                {
                    while ((bytesRead = Read(input, buffer, ref readBuffer)) > 0)
                    {
                        memStream.Write(buffer, 0, bytesRead);
                    }
                }
                finally
                {
                    if (readBuffer != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(readBuffer);
                    }
                }

                // Flag 0 requests fixed memory of exactly the stream's length.
                var handle = Kernel.GlobalAlloc(0, memStream.Length);
                if (handle == IntPtr.Zero)
                {
                    throw new InvalidOperationException("Allocation in  Global failed");
                }

                var buf = Kernel.GlobalLock(handle);
                if (buf == IntPtr.Zero)
                {
                    throw new InvalidOperationException("GlobalLock failed");
                }

                // GetBuffer can be longer than the data, so only Length bytes are copied.
                Marshal.Copy(memStream.GetBuffer(), 0, buf, (int) memStream.Length);
                Kernel.GlobalUnlock(handle);

                // Passing false means releasing the stream does not free the handle; DisposeStream
                // frees it with GlobalFree.
                var result = Ole.CreateStreamOnHGlobal(handle, false, out var clone);
                if (result != 0)
                {
                    throw new InvalidOperationException(
                        string.Format("{0} with {1}.", CREATESTREAMERROR.TrimEnd('.'), result));
                }

                return new CacheEntry(clone, handle);
            }
        }

        /// <summary>
        /// A 4-byte unmanaged int is allocated on the first call and reused for the byte count that
        /// IStream.Read writes. The caller frees it.
        /// </summary>
        private static int Read(
            IStream strm,
            byte[] buffer,
            ref IntPtr readBuffer)
        {
            if (readBuffer == IntPtr.Zero)
            {
                readBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));
            }

            strm.Read(buffer, buffer.Length, readBuffer);
            return Marshal.ReadInt32(readBuffer);
        }

        /// <summary>
        /// Example: a parent height of 50 gives a text height of 20. A measured string of 120x30
        /// gives an aspect of 4 and a width of 80. A parent X1 of 100 and width 40 give a left edge
        /// of 100 - (80 - 40) / 2 = 80. A parent Y1 of 200 gives a top of 200 - 24 = 176. The
        /// result is (80, 176, 160, 196), centred on the parent and at smaller Y.
        /// </summary>
        private MarkupPosition GetTextElementMarkupPosition(string text, IElement parentElement)
        {
            var elementHeight = parentElement.Position.GetHeight() * HOTSPOTHEIGHTRATIO;

            SizeF stringSize;
            using (var graphics = axScviewer.CreateGraphics())
            {
                stringSize = graphics.MeasureString(text, new Font(TEXTFONTNAME, (float)elementHeight));
            }

            // A measured height of 0 is treated as 1 to avoid dividing by zero.
            var aspectRatio = stringSize.Width / (stringSize.Height == 0 ? 1 : stringSize.Height);
            var x = elementHeight * aspectRatio;

            var horizontalOffset = parentElement.Position.X1 - ((x - parentElement.Position.GetWidth()) / 2);
            var verticalOffset = parentElement.Position.Y1 - (elementHeight + (elementHeight * ALIGNMENTFACTOR));

            var width = horizontalOffset + x;
            var height = verticalOffset + elementHeight;

            return new MarkupPosition(horizontalOffset, verticalOffset, width, height);
        }

        /// <summary>
        /// Returns null for an id that is not cached, which callers treat as nothing to draw.
        /// </summary>
        private IStream TryGetStream(string imageStreamId)
            => detectorTypeIdToStream.TryGetValue(imageStreamId, out var entry) ? entry.Stream : null;

        /// <summary>
        /// Pairs a cached stream with the global memory handle that backs it, so both can be
        /// released together.
        /// </summary>
        private class CacheEntry
        {
            public CacheEntry(IStream stream, IntPtr bufferHandle)
            {
                Stream = stream;
                BufferHandle = bufferHandle;
            }

            /// <summary>
            /// Gets the stream of the icon.
            /// </summary>
            /// <remarks>
            /// We need to create a new IStream, since we cannot recycle the one given to us.
            /// We get an SRWL exception whenever this object is destroyed in the lower COM layers,
            /// since it was already shared with the GUI thread handling the display. Store it here so it
            /// can be re-used and destroyed in our own thread context.
            /// </remarks>
            public IStream Stream { get; }

            /// <summary>
            /// Gets the handle of the mapped in buffer. This needs to be released using <see cref="Kernel.GlobalFree"/>.
            /// </summary>
            public IntPtr BufferHandle { get; }
        }
    }
}
