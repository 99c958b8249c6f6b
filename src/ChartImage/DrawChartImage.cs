/*
 * Renders a 500 by 200 chart into a WriteableBitmap shown in a WPF Image, using one pixel buffer
 * that every drawing call edits and then copies into the bitmap. CreatePlotBitmap must run first,
 * because it allocates the bitmap and buffer, paints the frame and grid, and records the target
 * Image. DrawDataImage then picks the navigation plot or the time plot from the cache. Neither
 * plot clears the buffer, so marks from earlier calls stay visible. Values are scaled linearly to
 * pixels, with rows flipped so that larger values appear higher.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ViewerCache;

namespace ChartImage
{
	public class DrawChartImage
	{
		private WriteableBitmap wbP;
		private Int32Rect r32P;
		/// <summary>
		/// Pixel bytes in Bgra32 order (blue, green, red, alpha), row by row from the top, which is
		/// 500*4*200 = 400000 bytes.
		/// </summary>
		private byte[] aPixelP;
		private int strideP;
		private int bppP;
		private Image image1;

		public DrawChartImage()
		{
		}
		public void CreatePlotBitmap(Image image)
		{
			int j = 0;
			image1 = image;
			wbP = new WriteableBitmap(500, 200, 96, 96, PixelFormats.Bgra32, null);
			// Rounds bits up to whole bytes, so 32 bits gives 4 bytes per pixel and a stride of
			// 2000 bytes.
			bppP = (wbP.Format.BitsPerPixel + 7)/8;
			strideP = wbP.PixelWidth * bppP;
			aPixelP = new byte[strideP * wbP.PixelHeight];
			r32P = new Int32Rect();
			r32P.X=0;
			r32P.Y=0;
			r32P.Width=500;
			r32P.Height=200;
			Console.WriteLine("image size width: "+bppP+" height: "+wbP.PixelHeight);
			for(int i=0; i < wbP.PixelHeight; i++)
			{
				int axisDot = 0;
				// Rows at each fifth of the height are grid lines, which for 200 rows are rows 40,
				// 80, 120 and 160.
				if(i==(wbP.PixelHeight/5) ||
					i==(2*wbP.PixelHeight/5) || 
					i==(3*wbP.PixelHeight/5) ||
					i==(4*wbP.PixelHeight/5))
				{
					axisDot = 1;
				}
				else
				{
					axisDot = 0;
				}
				for(int k=0; k < wbP.PixelWidth; k++)
				{
					// The outermost rows and columns are opaque red and take priority over the
					// opaque dark green grid rows; every other pixel has alpha 0 and is fully
					// transparent.
					if(i==0 || i == (wbP.PixelHeight-1) || k==0 || k == (wbP.PixelWidth-1))
					{
						aPixelP[j++] = 0;
						aPixelP[j++] = 0;
						aPixelP[j++] = 200;
						aPixelP[j++] =255;
					}
					else if(axisDot == 1)
					{
						aPixelP[j++] = 0;
						aPixelP[j++] = 100;
						aPixelP[j++] = 0;
						aPixelP[j++] = 255;
					}
					else
					{
						aPixelP[j++] = 0;
						aPixelP[j++] = 0;
						aPixelP[j++] = 0;
						aPixelP[j++] =0;
					}
				}
			}
			wbP.WritePixels(r32P, aPixelP,strideP, 0);
			image1.Source=wbP;
		}

		public void DrawDataImage(Image image, ViewDataCache dataCache) {
			if(dataCache.isNavCache()) {
				PlotNavImage(image, dataCache);
			}
			else {
				PlotDataImage(image, dataCache);
			}
		}

		public void PlotNavImage(Image image, ViewDataCache dataCache)
		{
			long x = 0;
			long xPrev = 0;
			long y = 0;
			long yPrev = 0;
			long yCalc = 0;
			long xCalc = 0;
			bool plotReady = false;

			ViewDataItem dataItem;
			long deltaXValue = dataCache.getXMax()-dataCache.getXMin();
			long deltaYValue = dataCache.getYMax()-dataCache.getYMin();

			ArrayList dataList = dataCache.getDataList();
			foreach(Object item in dataList)
			{
				dataItem = (ViewDataItem)item;
				// Maps the cache's X range onto columns 0..499, so with XMin 0 and XMax 1000 an X
				// of 500 gives column 250. A point outside the range fails the bounds test and is
				// not drawn, but it still serves as a line endpoint.
				x = ((long)(dataItem.X-dataCache.getXMin())*wbP.PixelWidth/deltaXValue);
				y = ((long)(dataItem.Y-dataCache.getYMin())*wbP.PixelHeight/deltaYValue);

				if((x>=0 && x < wbP.PixelWidth) && 
					(y >= 0 && y < wbP.PixelHeight)) {
					// Row PixelHeight-1-y puts y 0 on the bottom row, and the byte index is row
					// times stride plus column times four.
					long di=strideP * (wbP.PixelHeight-1-y) + x * bppP;
					aPixelP[di] = 0;
					aPixelP[di+1] = 0;
					aPixelP[di+2] = 0;
					aPixelP[di+3] = 255;
				}
				// Joins each point to the previous one by stepping one pixel per row. The column
				// loops below step one pixel per column, so both steep and flat segments are drawn
				// without gaps. The first point only sets the previous position.
				if(plotReady && yPrev > y) {
					for(long i=y; i < yPrev; i++) {
						// From (10,20) to (14,40), row 30 gives column (30-20)*4/20+10 = 12.
						xCalc = ((i - yPrev) * (x - xPrev)/(y - yPrev)) + xPrev;
						if((xCalc>=0 && xCalc < wbP.PixelWidth) && (i >= 0 && i < wbP.PixelHeight)) {
							long di=strideP * (wbP.PixelHeight-1-i) + xCalc * bppP;
							aPixelP[di] = 0;
							aPixelP[di+1] = 0;
							aPixelP[di+2] = 100;
							aPixelP[di+3] = 100;
						}
					}
				}
				else if(plotReady && yPrev < y) {
					for(long i=y; i > yPrev; i--) {
						xCalc = ((i - yPrev)*(x-xPrev)/(y-yPrev)) + xPrev;
						if((xCalc>=0 && xCalc < wbP.PixelWidth) && (i >= 0 && i < wbP.PixelHeight)) {
							long di=strideP * (wbP.PixelHeight-1-i) + xCalc * bppP;
							aPixelP[di] = 0;
							aPixelP[di+1] = 0;
							aPixelP[di+2] = 100;
							aPixelP[di+3] = 100;
						}
					}
				}
				if(plotReady){
				if(xPrev > x)
				{
					for(long i=x; i < xPrev; i++)
					{
						yCalc = ((i - xPrev)*(y-yPrev)/(x-xPrev)) + yPrev;
						if((i>=0 && i < wbP.PixelWidth) && 
							(yCalc >= 0 && yCalc < wbP.PixelHeight)) {
							long di=strideP * (wbP.PixelHeight-1-yCalc) + i * bppP;
							aPixelP[di] = 0;
							aPixelP[di+1] = 0;
							aPixelP[di+2] = 100;
							aPixelP[di+3] = 100;
						}
					}
				}
				else if(xPrev < x)
				{
					// Rightward segments in this loop are drawn opaque black, while the other
					// loops use semi-transparent dark red.
					for(long i=x; i > xPrev; i--)
					{
							yCalc = ((i - xPrev)*(y-yPrev)/(x-xPrev)) + yPrev;
						if((i>=0 && i < wbP.PixelWidth) &&
							(yCalc >= 0 && yCalc < wbP.PixelHeight)) {
							long di=strideP * (wbP.PixelHeight-1-yCalc) + i * bppP;
							aPixelP[di] = 0;
							aPixelP[di+1] = 0;
							aPixelP[di+2] = 0;
							aPixelP[di+3] = 255;
						}
					}
				}
				}
				plotReady = true;
				xPrev = x;
				yPrev = y;
			}

			wbP.WritePixels(r32P, aPixelP,strideP, 0);
			image1.Source=wbP;

		}
		public void PlotDataImage(Image image, ViewDataCache dataCache)
		{
			long x = 0;

			ViewDataItem dataItem;
			ViewDataItem xStart = dataCache.getStartItem();
			ViewDataItem xEnd = dataCache.getEndItem();

			ArrayList dataList = dataCache.getDataList();
			// Span from the start item to the end item in milliseconds, so 100 s 0 ms to 110 s 0
			// ms gives 10000.
			long deltaTime = (((xEnd.time - xStart.time)*1000)+(xEnd.milliseconds-xStart.milliseconds));


			foreach(Object item in dataList)
			{
				dataItem = (ViewDataItem)item;

				if(deltaTime!=0) {
					// An item at 105 s 0 ms is 5000 ms in, which gives column 5000*500/10000 =
					// 250.
					x = ((((dataItem.time-xStart.time)*1000+(dataItem.milliseconds-xStart.milliseconds))*wbP.PixelWidth)/deltaTime);
				}
				else {
					// With a zero span, only items at the start time land in column 0. A later
					// item gives a column of 500 or more, and an earlier one gives a negative
					// column, so both are clipped.
					x=(((dataItem.time-xStart.time)*1000+(dataItem.milliseconds-xStart.milliseconds))*wbP.PixelWidth);
				}
				long y;

				// Values are scaled from the cache's min..max onto rows 0..199. If min equals max,
				// only items at the minimum are drawn, on the bottom row.
				if(dataCache.getMaxValue()-dataCache.getMinValue()!=0)
				{
					y=((dataItem.value-dataCache.getMinValue())*wbP.PixelHeight)/(dataCache.getMaxValue()-dataCache.getMinValue());
				}
				else
				{
					y=((dataItem.value-dataCache.getMinValue())*wbP.PixelHeight);
				}

				// This plot draws only single opaque black dots, with no connecting lines.
				if((x>=0 && x < wbP.PixelWidth) && 
					(y >= 0 && y < wbP.PixelHeight)) {
					long di=strideP * (wbP.PixelHeight-1-y) + x * bppP;
					aPixelP[di] = 0;
					aPixelP[di+1] = 0;
					aPixelP[di+2] = 0;
					aPixelP[di+3] = 255;
				}
			}
			wbP.WritePixels(r32P, aPixelP,strideP, 0);

			image1.Source=wbP;
		}

	}
}
