/*
 * Stores time-stamped samples, either plain values or X/Y positions, optionally tagged with a
 * channel and sub, in one ArrayList in arrival order. Each add also tracks the earliest and latest
 * item by (time, milliseconds) and a running min/max of values or coordinates, and shifts a
 * previous/current item pair. The two ordering checks compare that pair and clear a validity flag
 * that nothing sets back, so callers run a check after each add. Channel-aware adds shift the pair
 * only for items whose channel and sub match the first channel-aware item added.
 */
using System.Collections;

namespace ViewerCache
{
	public enum CacheDataType {
		CacheType_Pitch2020
	}

	public class ViewDataItem {
		public uint time = 0;
		public uint milliseconds = 0;
		public long value = 0;
		public int X = 0;
		public int Y = 0;
		public int channel = 0;
		public int sub = 0;
		/// <summary>
		/// Re-zeroes the same defaults the initializers set; the channel-less add overloads leave
		/// channel and sub at 0.
		/// </summary>
		public ViewDataItem() {
			time = 0;
			milliseconds = 0;
			value = 0;
			channel = 0;
			sub = 0;
			X = 0;
			Y = 0;
		}
	}


	public class ViewDataCache {
		private bool dataCached = false;
		private ArrayList dataList;
		private long maxValue = 0;
		private long minValue = 0;
		private ViewDataItem startDataItem=null;
		private ViewDataItem endDataItem=null;
		private ViewDataItem lastDataItem=null;
		private ViewDataItem currentDataItem=null;
		/// <summary>
		/// Set by the first channel-aware add and never replaced; channel-less adds do not set it.
		/// </summary>
		private ViewDataItem chanGuardItem = null;
		private long keyInterval = 0;
		/// <summary>
		/// The constructor sets this true; it is only ever cleared afterwards.
		/// </summary>
		private bool validate = false;
		private int xMinValue = 0;
		private int xMaxValue = 0;
		private int yMinValue = 0;
		private int yMaxValue = 0;
		private bool isNavData=false;
		private string xFieldName;
		private string yFieldName;
		private string title;
		public ViewDataCache() {
			dataList = new ArrayList();
			maxValue = 0;
			minValue = 0;
			dataCached = false;
			startDataItem=null;
			endDataItem=null;
			lastDataItem=null;
			currentDataItem=null;
			chanGuardItem = null;
			keyInterval = 0;
			xMinValue = 0;
			xMaxValue = 0;
			yMinValue = 0;
			yMaxValue = 0;
			validate = true;
			isNavData=false;
		}

		public void setNavCache() {
			isNavData=true;
		}

		public void setFieldName(string xfname, string yfname) {
			xFieldName=xfname;
			yFieldName=yfname;
		}

		public void setTitle(string t) {
			title=t;
		}

		public string getTitle() {
			return title;
		}

		/// <summary>
		/// The first pair with distinct times fixes keyInterval; while it is still 0, an equal-time
		/// pair clears validate and the next call tries again. Example: times 10 then 20 give an
		/// interval of 10, so 30 passes and 35 fails.
		/// </summary>
		public bool isKeyIncreaseWithInterval() {
			bool incr=true;
			if(lastDataItem!=null && currentDataItem!=null) {
				if(keyInterval==0) {
					keyInterval = currentDataItem.time - lastDataItem.time;
					if(keyInterval <= 0)
					{
						incr = false;
						validate = false;
					}
				}
				else if(dataList.Count>2) {
					if((currentDataItem.time-lastDataItem.time)!=keyInterval)
					{
						incr = false;
						validate = false;
					}
				}
			}

			return incr;
		}

		/// <summary>
		/// Requires strict increase by time, then milliseconds: (5, 900) followed by (5, 900)
		/// fails, and (6, 0) passes.
		/// </summary>
		public bool isTimeIncrese() {
			bool incr=true;
			if(lastDataItem!=null && currentDataItem!=null) {
				if(currentDataItem.time<lastDataItem.time) {
					incr=false;
					validate=false;
				}
				else if((currentDataItem.time==lastDataItem.time) && (currentDataItem.milliseconds<=lastDataItem.milliseconds)) {
					incr=false;
					validate=false;
				}
			}
			return incr;
		}

		public string getXFieldName() {
			return xFieldName;
		}

		public string getYFieldName() {
			return yFieldName;
		}

		public bool isValidate() {
			return validate;
		}

		public bool isNavCache() {
			return isNavData;
		}
		public void addNavItem(uint time, uint milliseconds, int x, int y, int chan, int sub) {
			isNavData=true;
			ViewDataItem dataItem = new ViewDataItem();
			dataItem.time = time;
			dataItem.milliseconds = milliseconds;
			dataItem.X = x;
			dataItem.Y = y;
			dataItem.channel = chan;
			dataItem.sub = sub;
			// The ranges start at 0, so for the first item these updates could leave 0 inside the
			// range; the first-item branch below overwrites them. Example: first x = 50 leaves
			// xMinValue at 0 here, then both become 50.
			if(xMaxValue<x) {
				xMaxValue=x;
			}
			if(xMinValue>x) {
				xMinValue=x;
			}
			if(yMaxValue<y) {
				yMaxValue=y;
			}
			if(yMinValue>y) {
				yMinValue=y;
			}

			if(startDataItem==null && endDataItem==null) {
				startDataItem=dataItem;
				endDataItem=dataItem;
				xMaxValue=x;
				xMinValue=x;
				yMaxValue=y;
				yMinValue=y;
			}
			else {
				// Comparisons are strict, so an item tying the current start or end keeps the
				// earlier-added one.
				if(dataItem.time < startDataItem.time || (dataItem.time == startDataItem.time && dataItem.milliseconds < startDataItem.milliseconds)) {
					startDataItem = dataItem;
				}

				if(dataItem.time > endDataItem.time || (dataItem.time == endDataItem.time && dataItem.milliseconds > endDataItem.milliseconds))
				{
					endDataItem = dataItem;
				}
			}
			dataList.Add(dataItem);
			if(chanGuardItem==null) {
				chanGuardItem=dataItem;
			}
			// Items from other channels are still stored and still move the start, end and ranges,
			// but do not move the last/current pair.
			if(dataItem.channel == chanGuardItem.channel && dataItem.sub == chanGuardItem.sub) {
				lastDataItem=currentDataItem;
				currentDataItem=dataItem;
			}
		}
		public void addNavItem(uint time, uint milliseconds, int x, int y) {
			isNavData=true;
			ViewDataItem dataItem = new ViewDataItem();
			dataItem.time=time;
			dataItem.milliseconds=milliseconds;
			dataItem.X=x;
			dataItem.Y=y;
			if(xMaxValue<x) {
				xMaxValue=x;
			}
			if(xMinValue>x) {
				xMinValue=x;
			}
			if(yMaxValue<y) {
				yMaxValue=y;
			}
			if(yMinValue>y) {
				yMinValue=y;
			}

			if(startDataItem==null && endDataItem==null) {
				startDataItem=dataItem;
				endDataItem=dataItem;
				xMaxValue=x;
				xMinValue=x;
				yMaxValue=y;
				yMinValue=y;
			}
			else {
				if(dataItem.time < startDataItem.time || (dataItem.time == startDataItem.time && dataItem.milliseconds < startDataItem.milliseconds)) {
					startDataItem = dataItem;
				}

				if(dataItem.time > endDataItem.time || (dataItem.time == endDataItem.time && dataItem.milliseconds > endDataItem.milliseconds)) {
					endDataItem = dataItem;
				}
			}
			dataList.Add(dataItem);
			// Shifts the pair unconditionally, with no channel filtering.
			lastDataItem=currentDataItem;
			currentDataItem=dataItem;
		}

		public void addItemWithChannel(uint xkey, long datavalue, int chan, int sub) {
			// The key is used as the time, with milliseconds fixed at 0.
			addItem(xkey, 0, datavalue, chan, sub);
		}

		public void addItem(uint xkey, long datavalue) {
			addItem(xkey, 0, datavalue);
		}
		public void addItem(uint time, uint milliseconds, long datavalue, int chan, int sub) {
			ViewDataItem dataItem = new ViewDataItem();
			dataItem.time=time;
			dataItem.milliseconds=milliseconds;
			dataItem.value=datavalue;
			dataItem.channel=chan;
			dataItem.sub=sub;

			// Same reset reasoning as for coordinates: with minValue starting at 0, a first value
			// of 100 would otherwise leave minValue at 0.
			if(maxValue<datavalue) {
				maxValue=datavalue;
			}
			if(minValue>datavalue) {
				minValue=datavalue;
			}
			if(startDataItem==null && endDataItem==null) {
				startDataItem=dataItem;
				endDataItem=dataItem;
				maxValue=datavalue;
				minValue=datavalue;
			}
			else {
				if(dataItem.time < startDataItem.time || (dataItem.time == startDataItem.time && dataItem.milliseconds < startDataItem.milliseconds)) {
					startDataItem = dataItem;
				}

				if(dataItem.time > endDataItem.time || (dataItem.time == endDataItem.time && dataItem.milliseconds > endDataItem.milliseconds))
				{
					endDataItem = dataItem;
				}
			}
			dataList.Add(dataItem);
			if(chanGuardItem==null) {
				chanGuardItem=dataItem;
			}
			if(dataItem.channel == chanGuardItem.channel && dataItem.sub == chanGuardItem.sub) {
				lastDataItem=currentDataItem;
				currentDataItem=dataItem;
			}
		}

		public void addItem(uint time, uint milliseconds, long datavalue) {
			ViewDataItem dataItem = new ViewDataItem();
			dataItem.time=time;
			dataItem.milliseconds=milliseconds;
			dataItem.value=datavalue;

			if(maxValue<datavalue) {
				maxValue=datavalue;
			}
			if(minValue>datavalue) {
				minValue=datavalue;
			}
			if(startDataItem==null && endDataItem==null) {
				startDataItem=dataItem;
				endDataItem=dataItem;
				maxValue=datavalue;
				minValue=datavalue;
			}
			else {
				if(dataItem.time < startDataItem.time || (dataItem.time == startDataItem.time && dataItem.milliseconds < startDataItem.milliseconds)) {
					startDataItem = dataItem;
				}

				if(dataItem.time > endDataItem.time || (dataItem.time == endDataItem.time && dataItem.milliseconds > endDataItem.milliseconds))
				{
					endDataItem = dataItem;
				}
			}
			dataList.Add(dataItem);
			lastDataItem=currentDataItem;
			currentDataItem=dataItem;
		}

		/// <summary>
		/// Returns the cache's own list, so changes made by the caller change the cache.
		/// </summary>
		public ArrayList getDataList() {
			return dataList;
		}

		public long getMaxValue() {
			return maxValue;
		}

		public long getMinValue() {
			return minValue;
		}

		/// <summary>
		/// Only sets the flag read by isPitchCached; later adds are not blocked.
		/// </summary>
		public void finishCache() {
			dataCached = true;
		}

		public bool isPitchCached() {
			return dataCached;
		}

		public ViewDataItem getStartItem() {
			return startDataItem;
		}

		public ViewDataItem getEndItem() {
			return endDataItem;
		}

		public ViewDataItem getLastItem() {
			return lastDataItem;
		}

		public ViewDataItem getCurrentItem() {
			return currentDataItem;
		}
		/// <summary>
		/// When every x is equal, the span widens by one on each side so it is never zero. Example:
		/// all x = 7 gives 6..8, and before any nav item it gives -1..1.
		/// </summary>
		public int getXMin() {
			int diffValue = xMinValue;
			if(xMinValue==xMaxValue)
			{
				diffValue--;
			}
			return diffValue;
		}

		public int getXMax() {
			int diffValue = xMaxValue;
			if(xMinValue==xMaxValue)
			{
				diffValue++;
			}
			return diffValue;
		}
		/// <summary>
		/// Widens an equal Y range the same way, as getYMax does.
		/// </summary>
		public int getYMin() {
			int diffValue = yMinValue;
			if(yMinValue==yMaxValue)
			{
				diffValue--;
			}
			return diffValue;
		}

		public int getYMax() {
			int diffValue = yMaxValue;
			if(yMinValue==yMaxValue)
			{
				diffValue++;
			}
			return diffValue;
		}
	}
}
