/*
 * Holds one mutable price bar (date, intraday time, open, high, low, close, volume and open
 * interest) and can rescale it for a split. Every constructor first calls LicenseManager.Validate,
 * which throws a LicenseException when the provider grants no license, so no instance exists
 * without passing that check. Constructors that take fewer values leave the rest at their type
 * defaults.
 */
using System;
using System.ComponentModel;

namespace PelneTec
{
    /// <summary>
    /// LicenseManager.Validate in each constructor reads this attribute to find the provider that
    /// decides whether construction may proceed.
    /// </summary>
    [LicenseProvider(typeof(LicenseHolder.BrowserLicenseProvider))]
    public class PriceRecord : PriceRecordInterface
    {
        private MetaLibDate mDate;
        private int mTime;
        private float mOpen;
        private float mHigh;
        private float mLow;
        private float mClose;
        private float mVolume;
        private float mOpenInterest;

        public PriceRecord()
		{
            LicenseManager.Validate(typeof(PriceRecord));
		}

        public PriceRecord(MetaLibDate date, int time, float open, float high, float low, float close, float volume, float openInterest)
        {
            LicenseManager.Validate(typeof(PriceRecord));
            mDate = date;
            mTime = time;
            mOpen = open;
            mHigh = high;
            mLow = low;
            mClose = close;
            mVolume = volume;
            mOpenInterest = openInterest;
        }

        /// <summary>
        /// Time is not set here and stays 0.
        /// </summary>
        public PriceRecord(MetaLibDate date, float open, float high, float low, float close, float volume, float openInterest)
        {
            LicenseManager.Validate(typeof(PriceRecord));
            mDate = date;
            mOpen = open;
            mHigh = high;
            mLow = low;
            mClose = close;
            mVolume = volume;
            mOpenInterest = openInterest;
        }


        /// <summary>
        /// Neither time nor open interest is set, so both stay 0.
        /// </summary>
        public PriceRecord(MetaLibDate date, float open, float high, float low, float close, float volume)
        {
            LicenseManager.Validate(typeof(PriceRecord));
            mDate = date;
            mOpen = open;
            mHigh = high;
            mLow = low;
            mClose = close;
            mVolume = volume;
        }

        /// <summary>
        /// Open, high, low and open interest stay 0, so ToString prints zeros for the first three
        /// prices.
        /// </summary>
        public PriceRecord(MetaLibDate date, int time, float close, float volume)
        {
            LicenseManager.Validate(typeof(PriceRecord));
            mDate = date;
            mTime = time;
            mClose = close;
            mVolume = volume;
        }

        public MetaLibDate Date
        {
            get { return mDate; }
            set { mDate = value; }
        }

        public int Time
        {
            get { return mTime; }
            set { mTime = value; }
        }

        public Single Open
        {
            get { return mOpen; }
            set { mOpen = value; }
        }

        public Single High
        {
            get { return mHigh; }
            set { mHigh = value; }
        }

        public Single Low
        {
            get { return mLow; }
            set { mLow = value; }
        }

        public Single Close
        {
            get { return mClose; }
            set { mClose = value; }
        }

        public Single Volume
        {
            get { return mVolume; }
            set { mVolume = value; }
        }

        public Single OpenInterest
        {
            get { return mOpenInterest; }
            set { mOpenInterest = value; }
        }
		
        /// <summary>
        /// Prices are scaled by ratio2/ratio, while volume and open interest are scaled by the
        /// inverse, so price times volume is unchanged. Example: ratio 2, ratio2 1 turns close 100
        /// into 50 and volume 1000 into 2000. The division is float division, so a zero ratio or
        /// ratio2 gives infinity or NaN instead of throwing.
        /// </summary>
        public void Split(Single ratio, Single ratio2, Boolean splitVolume, Boolean splitOpenInterest)
        {
            mOpen = mOpen / ratio * ratio2;
            mHigh = mHigh / ratio * ratio2;
            mLow = mLow / ratio * ratio2;
            mClose = mClose / ratio * ratio2;
            if (splitVolume)
                mVolume = ratio * mVolume / ratio2;
            if (splitOpenInterest)
                mOpenInterest = ratio * mOpenInterest / ratio2;
        }

        /// <summary>
        /// Leaves out date, time and open interest, and formats each number with the current
        /// culture, so decimal separators vary by locale.
        /// </summary>
        public override string ToString()
        {
            return Open.ToString() + " " +
                High.ToString() + " " +
                Low.ToString() + " " +
                Close.ToString() + " " +
                Volume.ToString();
        }
    }
}
