/*
 * Loads a sonar message file, lists its messages in a tree, shows the fields and samples of a
 * chosen message, and gathers one field across many messages into a chart. buildList walks the
 * file with readMessage, which fills the shared Header and readBytesBuf, and records each message
 * as a text line ending in its byte offset; that text is later the only index into the file.
 * Selecting a line, or building a chart through BuildCache and InitializeCache, parses the type
 * and offset back out of the text, reopens the file named by fName, seeks and calls readMessage
 * again before readRecord or getSamples read the body. buildList must therefore run first, since
 * it sets fName and fills the tree, and curFid is opened and closed around each of these passes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Markup;
using System.Reflection;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace WpfApplication3
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        /// Restores the last chosen file name into the text box from the settings that
        /// buttonChooseFile_Click saves, and creates an empty pitch cache so PlotPitchData has one
        /// even before buildList replaces it.
        /// </summary>
        public Window1()
        {
            InitializeComponent();
            callCounter = 0;
            ShowJSFFile.Properties.Settings ps = new ShowJSFFile.Properties.Settings();
            m_fileName.Text = ps.lastFileName;
            PitchCache2020 = new ViewerCache.ViewDataCache();
            
        }

        /// <summary>
        /// Bitmap, update rectangle, pixel buffer, row stride and bytes per pixel of the pitch
        /// plot; CreatePlotBitmap sets all five and DrawPitchImage draws into them, so it must run
        /// after CreatePlotBitmap.
        /// </summary>
        WriteableBitmap wbP;
        Int32Rect r32P;
        byte[] aPixelP;
        int strideP;
        int bppP;
        /// <summary>
        /// Draws a 500 by 200 point plot of count 16-bit samples into image1: a frame and four grid
        /// lines, then one opaque black pixel per sample, scaled against the largest sample with a
        /// floor of 10. data must point to count readable values.
        /// </summary>
        unsafe private void plotPing(short* data, int count )
        {
           WriteableBitmap wb = new WriteableBitmap(500, 200, 96, 96, PixelFormats.Bgra32, null);

        // Calculating information about the bit depth per pixel.
        // (+7)/8 is used for rounding up to the next byte boundary.
            int bpp = (wb.Format.BitsPerPixel + 7) / 8;


        // Calculate the stride, often called the pitch.
        // Basically the number of byte to store one line in the image.
        int stride = wb.PixelWidth * bpp;



        // Allocate memory for the image.
            Byte[] aPixel = new Byte[stride * wb.PixelHeight];
            // l is the running byte index into aPixel while rows are filled top to bottom, four
            // bytes per pixel.
            int l = 0;



        // Calculation the rectangle that needs to be updates.
        Int32Rect r32 = new Int32Rect();
        r32.X = 0;
        r32.Y = 0;
        r32.Width = 500;
        r32.Height = 200;
        int j;
        int i;
        int h;


        // Starting at 10 keeps the vertical scale from dividing by zero or stretching very small
        // signals; any larger sample raises it.
        short dataMax = 10;
        for (i = 0; i < count; i++)
        {
            if (data[i] > dataMax)
                dataMax = data[i];
        }


        // Bytes are written in Bgra32 order: the outer frame is red 200, the rows at 1/5, 2/5, 3/5
        // and 4/5 of the height (40, 80, 120 and 160 here) are green 100, and every other pixel is
        // left transparent with alpha 0.
        for (i = 0; i < wb.PixelHeight; i++)
        {
            if( i == wb.PixelHeight / 5 || i == 2 * wb.PixelHeight / 5 || i == 3 * wb.PixelHeight / 5 || i == 4 * wb.PixelHeight / 5 )
            { h = 1; }

            else { h = 0; }
            for ( j = 0; j < wb.PixelWidth; j++)
            {
                if (i == 0 || i == wb.PixelHeight - 1 || j == 0 || j == wb.PixelWidth - 1)
                {

                    aPixel[l++] = 0; aPixel[l++] = 0; aPixel[l++] = 200; aPixel[l++] = 255;
                }
                else if (h == 1)
                {
                    aPixel[l++] = 0; aPixel[l++] = 100; aPixel[l++] = 0; aPixel[l++] = 255;
                }
                else
                {
                    aPixel[l++] = 0; aPixel[l++] = 0; aPixel[l++] = 0; aPixel[l++] = 0;

                }
            }
        }


        int x;
        int y;

        // Samples are spread across the width: with count 1000, sample 999 lands at x = 999 * 500
        // / 1000 = 499. Samples that scale outside the bitmap, such as negative values, fail the
        // range checks and are not drawn.
        for (i = 0; i < count; i++)
        {
            x = i * wb.PixelWidth / count;
            y = data[i] * wb.PixelHeight / dataMax;

            if (x >= 0 && x < wb.PixelWidth)
                if (y >= 0 && y < wb.PixelHeight)
                {
                    // Row 0 is the top of the bitmap, so y is flipped: a sample of 50 with dataMax
                    // 100 gives y = 100 and is written at row 200 - 1 - 100 = 99.
                    l = stride * (wb.PixelHeight - 1 - y) + x * bpp;
                    aPixel[l] = 0; aPixel[l + 1] = 0; aPixel[l + 2] = 0; aPixel[l + 3] = 255;
                }
        }

            // Copies the whole buffer into the bitmap in one call and shows it, replacing whatever
            // image1 showed before.
            wb.WritePixels(r32, aPixel, stride, 0);
            image1.Source = wb;

        }
        /// <summary>
        /// Same plot as the short overload, for int samples; the selection handler uses it for the
        /// magnitudes that getSamples computes from complex data.
        /// </summary>
        unsafe private void plotPing(int* data, int count)
        {
            WriteableBitmap wb = new WriteableBitmap(500, 200, 96, 96, PixelFormats.Bgra32, null);

            // Calculating information about the bit depth per pixel.
            // (+7)/8 is used for rounding up to the next byte boundary.
            int bpp = (wb.Format.BitsPerPixel + 7) / 8;


            // Calculate the stride, often called the pitch.
            // Basically the number of byte to store one line in the image.
            int stride = wb.PixelWidth * bpp;



            // Allocate memory for the image.
            Byte[] aPixel = new Byte[stride * wb.PixelHeight];
            int l = 0;



            // Calculation the rectangle that needs to be updates.
            Int32Rect r32 = new Int32Rect();
            r32.X = 0;
            r32.Y = 0;
            r32.Width = 500;
            r32.Height = 200;
            int j;
            int i;
            int h;


            // Same floor of 10 as the short overload.
            int dataMax = 10;
            for (i = 0; i < count; i++)
            {
                if (data[i] > dataMax)
                    dataMax = data[i];
            }


            for (i = 0; i < wb.PixelHeight; i++)
            {
                if (i == wb.PixelHeight / 5 || i == 2 * wb.PixelHeight / 5 || i == 3 * wb.PixelHeight / 5 || i == 4 * wb.PixelHeight / 5)
                { h = 1; }

                else { h = 0; }
                for (j = 0; j < wb.PixelWidth; j++)
                {
                    if (i == 0 || i == wb.PixelHeight - 1 || j == 0 || j == wb.PixelWidth - 1)
                    {

                        aPixel[l++] = 0; aPixel[l++] = 0; aPixel[l++] = 200; aPixel[l++] = 255;
                    }
                    else if (h == 1)
                    {
                        aPixel[l++] = 0; aPixel[l++] = 100; aPixel[l++] = 0; aPixel[l++] = 255;
                    }
                    else
                    {
                        aPixel[l++] = 0; aPixel[l++] = 0; aPixel[l++] = 0; aPixel[l++] = 0;

                    }
                }
            }


            int x;
            int y;

            for (i = 0; i < count; i++)
            {
                x = i * wb.PixelWidth / count;
                y = data[i] * wb.PixelHeight / dataMax;

                if (x >= 0 && x < wb.PixelWidth)
                    if (y >= 0 && y < wb.PixelHeight)
                    {
                        l = stride * (wb.PixelHeight - 1 - y) + x * bpp;
                        aPixel[l] = 0; aPixel[l + 1] = 0; aPixel[l + 2] = 0; aPixel[l + 3] = 255;
                    }
            }

            wb.WritePixels(r32, aPixel, stride, 0);
            image1.Source = wb;

        }

        //80: Sonar Data View
        //2020: Pitch and Roll Chart
        private void OnSelectMessageType(object sender, RoutedEventArgs e)
        {
            // Refills CBField with the public field names of the record type that matches the
            // chosen chart type, read by reflection, so each listed record field can be found
            // again with GetField in AddCacheList. A chart type not matched below leaves the list
            // empty.
            Type myType = null;

            CBField.Items.Clear();
            if (CBChartType.SelectedItem == PitchRoll2020)
            {
                myType = typeof(SonarIncludes.PitchRollDataType);
                FieldInfo[] a = myType.GetFields();
                foreach (FieldInfo f in a)
                {
                    CBField.Items.Add(f.Name);
                }
            }
            else if (CBChartType.SelectedItem == Sonar80)
            {
                myType = typeof(SonarIncludes.JSFDataType);

                FieldInfo[] a = myType.GetFields();
                foreach (FieldInfo f in a)
                {
                    CBField.Items.Add(f.Name);
                }
                // Max and Average are not record fields; AddCacheList gets null from GetField for
                // them and computes them from the ping's samples instead.
                CBField.Items.Add("Max");
                CBField.Items.Add("Average");
                
            }

            else if (CBChartType.SelectedItem == PressureSensor2060)
            {
                myType = typeof(SonarIncludes.DEVPressureType);

                FieldInfo[] a = myType.GetFields();
                foreach (FieldInfo f in a)
                {
                    CBField.Items.Add(f.Name);
                }

            }

            else if (CBChartType.SelectedItem == DopplerVelocityLog2080)
            {
                myType = typeof(SonarIncludes.DEVDVLType);

                FieldInfo[] a = myType.GetFields();
                foreach (FieldInfo f in a)
                {
                    CBField.Items.Add(f.Name);
                }
            }
            else if (CBChartType.SelectedItem == SituationMessage2090)
            {
                myType = typeof(SonarIncludes.DEVSituationType);

                FieldInfo[] a = myType.GetFields();
                foreach (FieldInfo f in a)
                {
                    CBField.Items.Add(f.Name);
                }
            }
            else if (CBChartType.SelectedItem == SAS86)
            {
                myType = typeof(SonarIncludes.SASDataType);
                FieldInfo[] a = myType.GetFields();
                foreach (FieldInfo f in a)
                {
                    CBField.Items.Add(f.Name);
                }
            }
        }

        private void buttonImage_Click(object sender, RoutedEventArgs e)
        {
            // Both a chart type and a field are needed, since BuildCache and SetCacheFieldLable
            // read them.
            if (CBChartType.SelectedItem == null || CBField.SelectedItem == null)
                return;
            // A fresh cache is built for each chart, unlike the pitch cache that is kept between
            // selections.
            ViewerCache.ViewDataCache dataCache = new ViewerCache.ViewDataCache();

            BuildCache( dataCache );
            SetCacheFieldLable(dataCache );

            if (dataCache.getDataList().Count > 0)
            {
                ViewerCache.ViewDataItem si = dataCache.getStartItem();
                ViewerCache.ViewDataItem ei = dataCache.getEndItem();
                // Span from first to last item in milliseconds: a start of 100 s 250 ms and an end
                // of 103 s 750 ms give 3 * 1000 + 500 = 3500.
                uint deltaTime = (ei.time - si.time) * 1000 + (ei.milliseconds - si.milliseconds);

                // A zero span shows a warning, but the chart window still opens.
                if (deltaTime <= 0)
                {
                    MessageBox.Show("Wrong Timestamp in this type of Message");
                }

                 // Warns about ordering before the chart opens; checkKeyIncrease acts on Sonar
                 // charts only.
                 checkKeyIncrease(dataCache);
                 chartWindow = new ShowJSFFile.ChartViewer(dataCache);
                 chartWindow.Show();
             
            }
            else if (dataCache.getDataList().Count <= 0)
            {
                MessageBox.Show("No Message of this type in JSF file");
            }
             
        }

        /// <summary>
        /// For Sonar charts whose cache reports isValidate false, picks the warning by how the
        /// field is keyed: the coordinate and ping-number fields are keyed by time, the rest by
        /// ping number, matching how AddCacheList adds them.
        /// </summary>
        private void checkKeyIncrease(ViewerCache.ViewDataCache dataCache)
        {
            if (CBChartType.SelectedItem == Sonar80)
            {
                if (dataCache.isValidate() == false)
                {
                    if (CBField.SelectedItem.ToString() == "groupCoordX" || CBField.SelectedItem.ToString() == "groupCoordY" || CBField.SelectedItem.ToString() == "pingNum")
                        MessageBox.Show("The time does not increase correctly");
                    else
                        MessageBox.Show("The ping number does not increase correctly");
                }
            }
        }

        /// <summary>
        /// Paints the empty plot background, fills PitchCache2020 from the file only when the cache
        /// reports it is not yet cached, and draws points only if it holds items. buildList swaps
        /// in a new, empty cache on each load.
        /// </summary>
        private void PlotPitchData()
        {
            CreatePlotBitmap();
            if ( ! PitchCache2020.isPitchCached() )
            {
                InitializeCache(ViewerCache.CacheDataType.CacheType_Pitch2020);
            }
            if(PitchCache2020.getDataList().Count > 0 )
                DrawPitchImage();
        }

        /// <summary>
        /// Plots every cached pitch item against time: x is the item's milliseconds since the first
        /// item scaled to the width, y its value scaled to the cache's maximum value.
        /// </summary>
        private void DrawPitchImage()
        {

            long x;
            long y;

            long pixelIndex = 0;

            ViewerCache.ViewDataItem si = PitchCache2020.getStartItem();

            ViewerCache.ViewDataItem ei = PitchCache2020.getEndItem();
            ArrayList al = PitchCache2020.getDataList();

            uint deltaTime = (ei.time - si.time) * 1000 + (ei.milliseconds - si.milliseconds);
            foreach (Object o in al)
            {
                ViewerCache.ViewDataItem di = (ViewerCache.ViewDataItem)o;
                x = (di.time - si.time) * 1000 + (di.milliseconds - si.milliseconds);
                // With a 10000 ms span, an item 2500 ms after the start gets x = 2500 * 500 /
                // 10000 = 125. A zero span throws DivideByZeroException, which
                // treeView1_SelectedItemChanged shows in a message box.
                x = (x * wbP.PixelWidth) / deltaTime;
                y = di.value * wbP.PixelHeight / PitchCache2020.getMaxValue();

                if (x >= 0 && x < wbP.PixelWidth)
                    if (y >= 0 && y < wbP.PixelHeight)
                    {
                        // Same flipped row as plotPing: a value of half the maximum gives y = 100
                        // and row 99.
                        pixelIndex = strideP * (wbP.PixelHeight - 1 - y) + x * bppP;
                        aPixelP[pixelIndex] = 0; aPixelP[pixelIndex + 1] = 0; aPixelP[pixelIndex + 2] = 0; aPixelP[pixelIndex + 3] = 255;
                    }
            }


            wbP.WritePixels(r32P, aPixelP, strideP, 0);
            image1.Source = wbP;
        }

        /// <summary>
        /// True only for message 2020 paired with the pitch cache type; InitializeCache uses it to
        /// pick pitch messages.
        /// </summary>
        private bool isTypeValid(int msgType, ViewerCache.CacheDataType viewType)
        {
            bool isValid = false;
            if (msgType == 2020 && viewType == ViewerCache.CacheDataType.CacheType_Pitch2020)
            {
                isValid = true;
            }
            return isValid;
        }
        /// <summary>
        /// True when the message type number matches the chart type chosen in CBChartType; any
        /// other pairing, or no selection, gives false.
        /// </summary>
        private bool isTypeValid(int msgType)
        {
            bool isValid = false;
            if (msgType == 2020 && CBChartType.SelectedItem == PitchRoll2020)
            {
                isValid = true;
            }
            if (msgType == 80 && CBChartType.SelectedItem == Sonar80)
            {
                isValid = true;
            }
            if (msgType == 2080 && CBChartType.SelectedItem == DopplerVelocityLog2080)
            {
                isValid = true;
            }
            if (msgType == 2060 && CBChartType.SelectedItem == PressureSensor2060)
            {
                isValid = true;
            }
            if (msgType == 2090 && CBChartType.SelectedItem == SituationMessage2090)
            {
                isValid = true;
            }
            if (msgType == 86 && CBChartType.SelectedItem == SAS86)
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// Fills dataCache with the selected field from each listed message of the chosen type. It
        /// finds them through the tree, not the file, so only messages that buildList listed, and
        /// no excluded ones, are included.
        /// </summary>
        private void BuildCache(ViewerCache.ViewDataCache dataCache)
        {
            try
            {
                // If the file cannot be opened the method returns without calling finishCache.
                curFid = File.OpenRead(fName);
            }
            catch (System.Exception)
            {
                return;
            }
            try
            {

                // Top-level items that are not groups, such as the "File:" and error lines, are
                // skipped; each group's lines have the form written in buildList.
                foreach (Object o in treeView1.Items)
                {
                    if (o is TreeViewItem)
                    {
                        TreeViewItem tvi = (TreeViewItem)o;

                        foreach (Object o2 in tvi.Items)
                        {
                            if (o2 is string)
                            {
                                string ts = (string)o2;
                                if (ts.IndexOf("Msg") == 0)
                                {
                                    // For "Msg 2020 Chan 0 Sub 0 Dir 0 Bytes 40 Offset 1024", the
                                    // space after the number is at index 8, so Substring(4, 4)
                                    // gives "2020".
                                    int iPos = ts.IndexOf(' ', 4);
                                    if (iPos > 4)
                                    {
                                        string sMsgType = ts.Substring(4, iPos - 4);
                                        int iMsgType = Convert.ToInt32(sMsgType);
                                        if (isTypeValid(iMsgType))
                                        {
                                            iPos = ts.IndexOf("Offset");
                                            if (iPos > 0)
                                            {
                                                // Everything after "Offset" is the number with a
                                                // leading space, here " 1024", which Convert.ToInt64
                                                // accepts.
                                                string sOffset = ts.Substring(iPos + 6, ts.Length - iPos - 6);
                                                long lOffset = Convert.ToInt64(sOffset);

                                                // Offsets outside this range are skipped without
                                                // reading.
                                                if (lOffset >= 0 && lOffset < 10000000000L)
                                                {
                                                    if (curFid != null)
                                                    {
                                                        // Seek then readMessage must stay in this order:
                                                        // readMessage reads at the current position and
                                                        // leaves the header and body in Header and
                                                        // readBytesBuf for AddCacheList.
                                                        curFid.Seek(lOffset, SeekOrigin.Begin);
                                                        readMessage();
                                                        AddCacheList(dataCache);
                                                    }

                                                }
                                            }
                                        }

                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch(Exception exc)
            {
                exc.ToString();
            }
            // Reached after a completed scan or after any exception in it, so the cache is
            // finished with whatever items were added before the failure.
            curFid.Close();
            curFid = null;
            dataCache.finishCache();
        }

        /// <summary>
        /// Same scan as BuildCache, but picks messages by cache type instead of the combo selection
        /// and adds them to PitchCache2020 through AddToCacheList.
        /// </summary>
        private void InitializeCache(ViewerCache.CacheDataType type)
        {
            try
            {
                curFid = File.OpenRead(fName);
            }
            catch (System.Exception)
            {
                return;
            }
            try
            {

                foreach (Object o in treeView1.Items)
                {
                    if (o is TreeViewItem)
                    {
                        TreeViewItem tvi = (TreeViewItem)o;

                        foreach (Object o2 in tvi.Items)
                        {
                            if (o2 is string)
                            {
                                string ts = (string)o2;
                                if (ts.IndexOf("Msg") == 0)
                                {
                                    int iPos = ts.IndexOf(' ', 4);
                                    if (iPos > 4)
                                    {
                                        string sMsgType = ts.Substring(4, iPos - 4);
                                        int iMsgType = Convert.ToInt32(sMsgType);
                                        if (isTypeValid(iMsgType, type))
                                        {
                                            iPos = ts.IndexOf("Offset");
                                            if (iPos > 0)
                                            {
                                                string sOffset = ts.Substring(iPos + 6, ts.Length - iPos - 6);
                                                long lOffset = Convert.ToInt64(sOffset);

                                                if (lOffset >= 0 && lOffset < 10000000000L)
                                                {
                                                    if (curFid != null)
                                                    {
                                                        curFid.Seek(lOffset, SeekOrigin.Begin);
                                                        readMessage();
                                                        AddToCacheList(type);
                                                    }

                                                }
                                            }
                                        }

                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exc.ToString();
            }
            curFid.Close();
            curFid = null;
            PitchCache2020.finishCache();
        }
        /// <summary>
        /// Maps a message type number to the record struct laid over its body; other numbers give
        /// null, which callers treat as having no record to show.
        /// </summary>
        private Type getRecordType(int msgType)
        {
            switch (msgType)
            {
                case 80:
                    return typeof(SonarIncludes.JSFDataType);
                case 86:
                    return typeof(SonarIncludes.SASDataType);
                case 2020:
                    return typeof(SonarIncludes.PitchRollDataType);
                case 2060:
                    return typeof(SonarIncludes.DEVPressureType);
                case 2080:
                    return typeof(SonarIncludes.DEVDVLType);
                case 2090:
                    return typeof(SonarIncludes.DEVSituationType);
            }
            return null;
        }

        // the record of the message just read, or null when its body is shorter than the record
        private unsafe object readRecord(Type t)
        {
            // Marshal.SizeOf is the marshaled size of the struct, so a body too short to fill it
            // yields null instead of reading past the buffer.
            if (readBytesBuf.Length < Marshal.SizeOf(t))
                return null;
            // Pinning the buffer keeps its address fixed while PtrToStructure copies the bytes
            // into a new boxed struct.
            fixed (byte* p = readBytesBuf)
            {
                return Marshal.PtrToStructure((IntPtr)p, t);
            }
        }

        // the ping's samples behind the 240-byte header; formats 1 and 9 give the magnitude of each real and imaginary pair
        private int[] getSamples(SonarIncludes.JSFDataType msg)
        {
            // Complex samples take four bytes as two 16-bit parts; other formats take two.
            bool isComplex = msg.dataFormat == 1 || msg.dataFormat == 9;
            int size = isComplex ? 4 : 2;
            // The count is the smaller of the header's sample count and what the body holds: 1000
            // samples of format 0 in a 2240-byte body give min(1000, 2000 / 2) = 1000.
            int[] samples = new int[Math.Min(msg.samples, (readBytesBuf.Length - 240) / size)];
            for (int i = 0; i < samples.Length; i++)
            {
                int re = BitConverter.ToInt16(readBytesBuf, 240 + i * size);
                int im = isComplex ? BitConverter.ToInt16(readBytesBuf, 242 + i * size) : 0;
                // A pair of 3 and 4 gives sqrt(9 + 16) = 5; the result is truncated to int.
                samples[i] = isComplex ? (int)Math.Sqrt(re * re + im * im) : re;
            }
            return samples;
        }

        /// <summary>
        /// Turns the message that readMessage just read into one cache item for the field chosen in
        /// CBField. The record type comes from the header, and a body too short for it adds
        /// nothing.
        /// </summary>
        private void AddCacheList(ViewerCache.ViewDataCache dataCache)
        {
            Type recordType = getRecordType(Header.sonarMessage);
            object msg = readRecord(recordType);
            if (msg == null)
                return;
            string field = CBField.SelectedItem.ToString();
            FieldInfo fi = recordType.GetField(field);
            // Names with no matching field, such as Max and Average, start at 0 here and are
            // filled in later; a real field's value must be convertible to Int64.
            long value = fi != null ? Convert.ToInt64(fi.GetValue(msg)) : 0;
            SonarIncludes.TimestampType ts = new SonarIncludes.TimestampType();

            if (msg is SonarIncludes.JSFDataType)
            {
                SonarIncludes.JSFDataType ping = (SonarIncludes.JSFDataType)msg;
                // Sonar pings are keyed three ways: coordinate fields by time as a navigation
                // pair, pingNum by time, and every other field by ping number with channel and
                // subsystem.
                ts = MessageUtility.MessageUtil.getTimeStamp(ping);
                if (field == "groupCoordX" || field == "groupCoordY")
                {
                    dataCache.addNavItem(ts.time, ts.milliseconds, MessageUtility.MessageUtil.getgroupCoordX(ping), MessageUtility.MessageUtil.getgroupCoordY(ping), Header.channel, Header.subSystem);
                    dataCache.isTimeIncrese();
                }
                else if (field == "pingNum")
                {
                    dataCache.addItem(ts.time, ts.milliseconds, ping.pingNum, Header.channel, Header.subSystem);
                    dataCache.isTimeIncrese();
                }
                else
                {
                    if (field == "Max")
                        value = getSamples(ping).DefaultIfEmpty().Max();
                    else if (field == "Average")
                        value = (long)getSamples(ping).DefaultIfEmpty().Average();
                    dataCache.addItemWithChannel(ping.pingNum, value, Header.channel, Header.subSystem);
                    dataCache.isKeyIncreaseWithInterval();
                }
                return;
            }

            if (msg is SonarIncludes.SASDataType)
            {
                ts = MessageUtility.MessageUtil.getTimeStamp((SonarIncludes.SASDataType)msg);
            }
            else
            {
                // The unboxing casts need timeSince1970 and milliseconds to be int fields; any
                // other type throws InvalidCastException, which ends BuildCache's scan.
                ts.time = (uint)(int)recordType.GetField("timeSince1970").GetValue(msg);
                ts.milliseconds = (uint)(int)recordType.GetField("milliseconds").GetValue(msg);
            }
            // SAS (86) and Situation (2090): degrees as minutes of arc * 10000
            if (field == "latitude" || field == "longitude")
            {
                // Longitude goes first and latitude second; 45.5 degrees becomes 45.5 * 600000 =
                // 27300000. Both fields must be doubles for the unboxing to succeed.
                dataCache.addNavItem(ts.time, ts.milliseconds, (int)((double)recordType.GetField("longitude").GetValue(msg) * 600000), (int)((double)recordType.GetField("latitude").GetValue(msg) * 600000));
            }
            else
            {
                dataCache.addItem(ts.time, ts.milliseconds, value);
            }
            // Every non-Sonar item is keyed by time, so the time check follows it.
            dataCache.isTimeIncrese();
        }

        /// <summary>
        /// Adds one pitch item, keyed by the record's time, for the message just read; other cache
        /// types and short bodies add nothing.
        /// </summary>
        private void AddToCacheList(ViewerCache.CacheDataType type)
        {
            if (type == ViewerCache.CacheDataType.CacheType_Pitch2020)
            {
                object msg = readRecord(typeof(SonarIncludes.PitchRollDataType));
                if (msg != null)
                {
                    SonarIncludes.PitchRollDataType pr = (SonarIncludes.PitchRollDataType)msg;
                    PitchCache2020.addItem((uint)pr.timeSince1970, (uint)pr.milliseconds, pr.pitch);
                }
            }
        }

        /// <summary>
        /// Sets the chart title to the chart type text after its first colon joined with the field
        /// name, and names the key the items use: "Second" for time-keyed fields, "Ping Number" for
        /// Sonar fields keyed by ping, and the field's own name for coordinate pairs. These choices
        /// must match the keys AddCacheList uses.
        /// </summary>
        private void SetCacheFieldLable(ViewerCache.ViewDataCache dataCache)
        {
            string type = CBChartType.SelectedItem.ToString();
            // For an item text "A: Pitch" this keeps " Pitch"; text without a colon is kept whole.
            int colonIndex = type.IndexOf(":");
            if (colonIndex >= 0)
                type = type.Substring(colonIndex + 1);
            dataCache.setTitle(type + ":" + CBField.SelectedItem.ToString());
            if (CBChartType.SelectedItem == PitchRoll2020)
            {
                dataCache.setFieldName("Second", CBField.SelectedItem.ToString());
            }
            else if (CBChartType.SelectedItem == Sonar80)
            {
                if (CBField.SelectedItem.ToString() == "groupCoordX" || CBField.SelectedItem.ToString() == "groupCoordY") {
                    dataCache.setFieldName(CBField.SelectedItem.ToString(), CBField.SelectedItem.ToString());
                
                } else if (CBField.SelectedItem.ToString() == "pingNum")
                {
                    dataCache.setFieldName("Second", CBField.SelectedItem.ToString());
                }
                else
                {
                    dataCache.setFieldName("Ping Number", CBField.SelectedItem.ToString());
                }
            }

            else if (CBChartType.SelectedItem == DopplerVelocityLog2080)
            {
                dataCache.setFieldName("Second", CBField.SelectedItem.ToString());

            }
            else if (CBChartType.SelectedItem == PressureSensor2060)
            {

                dataCache.setFieldName("Second", CBField.SelectedItem.ToString());
            }
            else if (CBChartType.SelectedItem == SituationMessage2090)
            {
                if (CBField.SelectedItem.ToString() == "latitude" || CBField.SelectedItem.ToString() == "longitude")
                    dataCache.setFieldName(CBField.SelectedItem.ToString(), CBField.SelectedItem.ToString());
                else
                    dataCache.setFieldName("Second", CBField.SelectedItem.ToString());
            }
            else if (CBChartType.SelectedItem == SAS86)
            {
                if (CBField.SelectedItem.ToString() == "latitude" || CBField.SelectedItem.ToString() == "longitude")
                    dataCache.setFieldName(CBField.SelectedItem.ToString(), CBField.SelectedItem.ToString());
                else
                    dataCache.setFieldName("Second", CBField.SelectedItem.ToString());
            }
        }
        /// <summary>
        /// Allocates the 500 by 200 pitch bitmap and paints the same frame and grid as plotPing
        /// into aPixelP, leaving the shared fields ready for DrawPitchImage.
        /// </summary>
        private void CreatePlotBitmap()
        {
            wbP = new WriteableBitmap(500, 200, 96, 96, PixelFormats.Bgra32, null);
            int l = 0;



            // Calculating information about the bit depth per pixel.
            // (+7)/8 is used for rounding up to the next byte boundary.
            bppP = (wbP.Format.BitsPerPixel + 7) / 8;

            // Calculate the stride, often called the pitch.
            // Basically the number of byte to store one line in the image.
            strideP = wbP.PixelWidth * bppP;

            // Allocate memory for the image.
            aPixelP = new Byte[strideP * wbP.PixelHeight];



            // Calculation the rectangle that needs to be updates.
            r32P = new Int32Rect();
            r32P.X = 0;
            r32P.Y = 0;
            r32P.Width = 500;
            r32P.Height = 200;
            int j;
            int i;
            int h;

            for (i = 0; i < wbP.PixelHeight; i++)
            {
                if (i == wbP.PixelHeight / 5 || i == 2 * wbP.PixelHeight / 5 || i == 3 * wbP.PixelHeight / 5 || i == 4 * wbP.PixelHeight / 5)
                { h = 1; }

                else { h = 0; }
                for (j = 0; j < wbP.PixelWidth; j++)
                {
                    if (i == 0 || i == wbP.PixelHeight - 1 || j == 0 || j == wbP.PixelWidth - 1)
                    {

                        aPixelP[l++] = 0; aPixelP[l++] = 0; aPixelP[l++] = 200; aPixelP[l++] = 255;
                    }
                    else if (h == 1)
                    {
                        aPixelP[l++] = 0; aPixelP[l++] = 100; aPixelP[l++] = 0; aPixelP[l++] = 255;
                    }
                    else
                    {
                        aPixelP[l++] = 0; aPixelP[l++] = 0; aPixelP[l++] = 0; aPixelP[l++] = 0;

                    }
                }
            }
        }
        /// <summary>
        /// Shows a 100 by 100 gradient whose blue rises with the column; even calls add green
        /// rising with the row and odd calls red, since callCounter changes parity each time.
        /// </summary>
        private void displayImage()
        {
            callCounter++;
          double he;
          double wi;

            WriteableBitmap wb = new WriteableBitmap(100, 100, 96, 96, PixelFormats.Bgra32, null);
            // Calculating information about the bit depth per pixel.
            // (+7)/8 is used for rounding up to the next byte boundary.
            int bpp = (wb.Format.BitsPerPixel + 7) / 8;
            // Calculate the stride, often called the pitch.
            // Basically the number of byte to store one line in the image.
            int stride = wb.PixelWidth * bpp;



            // Allocate memory for the image.
            Byte[] aPixel = new Byte[stride * wb.PixelHeight];



            // Calculation the rectangle that needs to be updates.

            int l = 0;
            int j;
            int i;
            for (i = 0; i < wb.PixelHeight; i++)
            {
               
                for (j = 0; j < wb.PixelWidth; j++)
                {
                    

                    if ((callCounter & 1) == 0)
                    {
                        // The byte casts keep their values because both indices stay below 100.
                        aPixel[l++] = (byte)j; aPixel[l++] = (byte)i; aPixel[l++] = (byte)0;
                }
                else
                {
                    aPixel[l++] = (byte)j; aPixel[l++] = (byte)0; aPixel[l++] = (byte)i;
                    
                }
                    aPixel[l++] = (byte)255;

            }
        }
        Int32Rect r32 = new Int32Rect();
        r32.X = 0;
            r32.Y = 0;
            r32.Width = 100;
            r32.Height = 100;

            wb.WritePixels(r32, aPixel, stride, 0);
            ImageDrawing idr = new ImageDrawing();
            BitmapImage bim = new BitmapImage();
            



            idr.ImageSource = new BitmapImage(
                new Uri(@"c:\Video00000.jpg"));
            idr.Rect = new Rect(75, 75, 100, 100);
                image1.Source = wb;
          he= image1.Height;
            wi = image1.Width;
            string s = "Dims " + wi.ToString()  + " " + he.ToString();
 
        }
        /// <summary>
        /// Closes the current group of tree lines, titles it with its range and adds it to the
        /// tree; with msgCounter 250 the title is "Messages 200 ... 250". Does nothing when no
        /// group is open.
        /// </summary>
        void addToList()
        {
            if (curTvi != null)
            {
                curTvi.Header = "Messages " + ((msgCounter / 100) * 100).ToString() + " ... " + msgCounter.ToString();
                treeView1.Items.Add(curTvi);
                curTvi = null;
            }
        }
        // reads the next message from curFid: 16 + byteCount, 0 at the end of the file,
        // -1 for a short header or body, -2 for a bad start of message
        private unsafe int readMessage()
        {
            // buildList relies on this lazy open; the other readers open curFid themselves and
            // seek first.
            if (curFid == null)
                curFid = File.OpenRead(fName);
            // The header buffer is allocated once and reused for every message.
            if (readBytesBufHdr == null)
                readBytesBufHdr = new byte[sizeof(SonarIncludes.SonarMessageHeaderType)];
            int rdAmt = curFid.Read(readBytesBufHdr, 0, readBytesBufHdr.Length);
            if (rdAmt == 0)
                return 0;
            if (rdAmt < readBytesBufHdr.Length)
                return -1;
            fixed (byte* p = readBytesBufHdr)
            {
                // The header is copied straight from the bytes, so the struct layout must match
                // the file layout.
                Header = *(SonarIncludes.SonarMessageHeaderType*)p;
            }
            if (Header.startOfMessage != 0x1601)
                return -2;
            // A byte count larger than what remains in the file counts as a short body and is
            // rejected before any buffer is allocated for it.
            if (Header.byteCount < 0 || Header.byteCount > curFid.Length - curFid.Position)
                return -1;
            // Each message gets a new body buffer, which stays in readBytesBuf for readRecord,
            // getSamples and the hex view until the next read.
            readBytesBuf = new byte[Header.byteCount];
            curFid.Read(readBytesBuf, 0, Header.byteCount);
            return rdAmt + Header.byteCount;
        }

        /// <summary>
        /// Reads one byte at a time until a 1 is followed by 22, the two bytes of 0x1601 stored low
        /// byte first, then steps back two bytes so the next readMessage starts on that marker.
        /// Returns the number of bytes skipped before the marker, or -1 at the end of the file.
        /// </summary>
        private unsafe int tryToResync()
        {
            byte b1 = 0;
            byte b2;
            int off = 0;
            if (readBytesBufHdr == null)
                readBytesBufHdr = new byte[sizeof(SonarIncludes.SonarMessageHeaderType)];
            while (true)
            {
                int rdAmt = curFid.Read(readBytesBufHdr, 0, 1);
                if (rdAmt != 1)
                {
                    return -1;
                }
                off++;
                b2 = readBytesBufHdr[0];
                // If the marker starts at the first byte read, off is 2 and the result is 0.
                if (b1 == 1 && b2 == 22)
                {
                    curFid.Seek(-2, SeekOrigin.Current);
                    return off - 2;
                }
                b1 = b2;
            }
        }

        /// <summary>
        /// Path set by buildList from the text box; every later reopening of the file uses it.
        /// </summary>
        private string fName;
        /// <summary>
        /// The one open stream; each pass opens it, positions it, then closes it and sets it to
        /// null when done.
        /// </summary>
        private FileStream curFid;

        /// <summary>
        /// Tree group being filled by buildList; null between groups.
        /// </summary>
        private TreeViewItem curTvi;
        /// <summary>
        /// Header of the message most recently read by readMessage.
        /// </summary>
        private SonarIncludes.SonarMessageHeaderType Header;
        /// <summary>
        /// Counts displayImage calls; only its parity is used.
        /// </summary>
        private int callCounter;
        /// <summary>
        /// Number of messages listed in the current load; excluded ones are not counted.
        /// </summary>
        private int msgCounter;
        private byte[] readBytesBufHdr;
        /// <summary>
        /// Body of the message most recently read.
        /// </summary>
        private byte[] readBytesBuf;
        /// <summary>
        /// Message type numbers parsed from the exclude box; buildList leaves them out of the tree.
        /// </summary>
        private List<int> excludeList;
        /// <summary>
        /// Pitch items gathered for the pitch plot, replaced by an empty cache on each load.
        /// </summary>
        private ViewerCache.ViewDataCache PitchCache2020;

        private ShowJSFFile.ChartViewer chartWindow;
        #region Others

        /// <summary>
        /// Rebuilds the message tree from the file named in the text box: it parses the exclude
        /// list, reads messages one after another, lists each with its offset in groups, and stops
        /// at the end of the file or after an error line. The pitch cache is reset because its
        /// items belong to the previous file.
        /// </summary>
        private void buildList()
        {

            treeView1.Items.Clear();

            fName = m_fileName.Text;
            PitchCache2020 = new ViewerCache.ViewDataCache();

            treeView1.Items.Add("File: " + fName);

            msgCounter = 0;
            int saveRd;
            int rdAmt;
            long offset = 0;

             excludeList = new List<int>();
            string ts = exclude.Text;
            string curNum = string.Empty;
            // Any run of digits is a number and any other character ends it, so "80, 2020" gives
            // 80 and 2020. The last character also ends a number, after being added if it is a
            // digit.
            for (int i = 0; i < ts.Length; i++)
            {
                bool foundSep = false;
                if (ts[i] >= '0' && ts[i] <= '9')
                    curNum += ts[i];
                else
                    foundSep = true;
                if (i == ts.Length - 1)
                    foundSep = true;
                if (foundSep == true)
                {
                    if (curNum.Length > 0)
                    {
                        // A number too large for int makes int.Parse throw, which the button
                        // handlers report as a file error.
                        int msgType = int.Parse(curNum);
                        excludeList.Add(msgType);
                    }
                    curNum = string.Empty;

                }
            }
            while (true)
            {
                // offset follows the file position, so each listed line records where its header
                // starts.
                rdAmt = readMessage();
                if (rdAmt <= 0)
                {
                    // A bad start of message: with fewer than 3 good messages the file is dropped;
                    // otherwise the 16 header bytes just read are counted, tryToResync skips to
                    // the next marker and the loop goes on. If no marker remains, rdAmt becomes -1
                    // so the block below reports it.
                    if (rdAmt == -2)
                    {
                        addToList();
                        treeView1.Items.Add("Error: File Corrupt at " + offset.ToString());
                        if (msgCounter < 3)
                        {
                            treeView1.Items.Add("Probably not a JSF File");
                            break;
                        }
                        offset += 16;
                        saveRd = tryToResync();
                        if (saveRd < 0)
                        {
                            rdAmt = -1;
                        }
                        else
                        {
                            treeView1.Items.Add("Error: File Corrupt at " + offset.ToString() + " resync by " + saveRd.ToString());
                            // offset now equals the file position at the marker: the old offset
                            // plus 16 header bytes plus the skipped bytes.
                            offset += saveRd;
                        }

                    }
                    // Reached for the end of the file (0), a short header or body (-1), or a
                    // failed resync; each case closes the open group first.
                    if (rdAmt != -2)
                    {
                        addToList();
                        if (rdAmt != 0)
                        {
                            treeView1.Items.Add("Error: Invalid Message " + Header.byteCount.ToString());
                            break;
                        }
                        else
                        {

                            treeView1.Items.Add("OK: End of File Detected");
                            break;
                        }
                    }
                }
                // Skipped after a successful resync, so nothing is listed and offset is not
                // advanced twice.
                if (rdAmt != -2)
                {
                    if (Header.startOfMessage != 0x1601)
                    {
                        addToList();
                        treeView1.Items.Add("Error: Invalid Start of Message " + Header.startOfMessage.ToString());
                        break;
                    }
                 

                     if (!excludeMessage(Header.sonarMessage))
                     {

                        // A group is closed before its 100th addition: the first group holds 99
                        // lines and each later one 100, so the second covers counts 100 to 199.
                        if ((msgCounter % 100) == 99)
                        {
                            addToList();
                        }
                        if (curTvi == null)
                        {
                            curTvi = new TreeViewItem();
                        }
                        msgCounter++;

                        // This line's format is what BuildCache, InitializeCache and the selection
                        // handler parse, so its word order and the trailing offset must be kept.
                        curTvi.Items.Add("Msg " + Header.sonarMessage.ToString() + " Chan " +
                          Header.channel.ToString() + " Sub " + Header.subSystem.ToString() + " Dir " + Header.sonarCommand.ToString() + " Bytes " + Header.byteCount.ToString()
                          + " Offset " + offset.ToString());
                    }

                    // Excluded messages still advance the offset, so later lines keep their true
                    // positions.
                    offset += rdAmt;
                }

            }
            addToList();
            // Closes the stream that readMessage opened lazily.
            if (curFid != null)
            {
                curFid.Close();
                curFid = null;
            }
        }
        /// <summary>
        /// True when id appears in excludeList.
        /// </summary>
        private bool excludeMessage(int id)
        {
            foreach (int i in excludeList)
            {
                if (id == i)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Any exception while loading, including a file that cannot be opened, shows the same
        /// message; lines added before it stay in the tree.
        /// </summary>
        private void buttonTree_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                buildList();
            }
            catch (Exception)
            {
                MessageBox.Show("Cannot Open File");
            }

        }
        /// <summary>
        /// Lists each public field of data as "name : value" in treeView2; a field whose type lies
        /// outside the System namespace is expanded one level, its own fields prefixed with " ** ".
        /// </summary>
        private void dumpClass(string title, Type t, Object data)
        {
            treeView2.Items.Add("");
            treeView2.Items.Add(title);
            treeView2.Items.Add("=============");
            FieldInfo[] a = t.GetFields();
            foreach (FieldInfo f in a)
            {
                treeView2.Items.Add(f.Name + " : " + f.GetValue(data).ToString());
                // Compares the first seven characters of the type's full name, so any type whose
                // name begins "System." is not expanded.
                if (f.FieldType.FullName.Substring(0, 7) != "System.")
                {
                    Type t2 = f.GetValue(data).GetType();
                    FieldInfo[] a2 = t2.GetFields();
                    foreach (FieldInfo f2 in a2)
                    {
                        treeView2.Items.Add(" ** " + f2.Name + " : " + f2.GetValue(f.GetValue(data)).ToString());
                    }
                }
            }
        }



       

        #endregion
        /// <summary>
        /// Stores the chosen file in the settings so the constructor shows it next time; cancelling
        /// leaves FileName empty and changes nothing. It does not load the file.
        /// </summary>
        private void buttonChooseFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "JSF Files|*.jsf";
            dlg.Title = "Select JSF File to Open";
            dlg.ShowDialog();
            if (dlg.FileName.Length > 0)
            {
                ShowJSFFile.Properties.Settings s= new ShowJSFFile.Properties.Settings();
                s.lastFileName = dlg.FileName; 
                s.Save();

                m_fileName.Text = dlg.FileName;
            }

        }

        /// <summary>
        /// Shows one message when a message line is selected: header and record fields in
        /// treeView2, the body as hex, and a plot of the ping samples or of the pitch series. Group
        /// titles and other lines are ignored.
        /// </summary>
        private unsafe void treeView1_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            string ts = e.NewValue as string;
            if (ts == null || ts.IndexOf("Msg") != 0)
                return;
            try
            {
                curFid = File.OpenRead(fName);
                // The offset comes from the line's text, so the file must be the one fName names
                // and unchanged since buildList.
                curFid.Seek(Convert.ToInt64(ts.Substring(ts.IndexOf("Offset") + 6)), SeekOrigin.Begin);
                readMessage();
                curFid.Close();
                curFid = null;

                treeView2.Items.Clear();
                dumpClass("Header", typeof(SonarIncludes.SonarMessageHeaderType), Header);
                // BitConverter.ToString writes the bytes as hex pairs joined by dashes.
                messageBinary.Text = BitConverter.ToString(readBytesBuf);
                Type recordType = getRecordType(Header.sonarMessage);
                // Message types without a record still show their header and bytes.
                if (recordType == null)
                    return;
                object msg = readRecord(recordType);
                if (msg == null)
                    throw new InvalidDataException("Message " + Header.sonarMessage.ToString() + " is shorter than its record");
                dumpClass(recordType.Name, recordType, msg);

                if (msg is SonarIncludes.JSFDataType)
                {
                    SonarIncludes.JSFDataType ping = (SonarIncludes.JSFDataType)msg;
                    int[] samples = getSamples(ping);
                    // Complex data is plotted from the computed magnitudes; other formats are
                    // plotted straight from the bytes after offset 240, using the count getSamples
                    // clamped to the body so the pointer stays inside the buffer.
                    if (ping.dataFormat == 1 || ping.dataFormat == 9)
                    {
                        fixed (int* p = samples)
                        {
                            plotPing(p, samples.Length);
                        }
                    }
                    else
                    {
                        fixed (byte* p = readBytesBuf)
                        {
                            plotPing((short*)(p + 240), samples.Length);
                        }
                    }
                }
                else if (msg is SonarIncludes.PitchRollDataType)
                {
                    // The pitch plot shows the whole cached series, not just this message.
                    PlotPitchData();
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Same load as buttonTree_Click, with the same handling of failures.
        /// </summary>
        private void buttonLoadFile_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                buildList();
            }
            catch
            {
                MessageBox.Show("Cannot Open File");
            }
        }
    }
}
