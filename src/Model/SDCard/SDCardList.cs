/*
 * An observable list of SD card items that tracks one current item and keeps its IsSelected flag
 * in step.
 */
using System;
using System.Collections.ObjectModel;

namespace MyTrax.Model.SDCard
{
    public class SDCardList : ObservableCollection<SDCardItem>
    {
        protected SDCardItem mCurrent = null;

        /// <summary>
        /// Moves the IsSelected flag to the new current item.
        /// </summary>
        public SDCardItem Current
        {
            get { return mCurrent; }
            set
            {
                // Setting null clears the selection. Setting the same item again clears and then
                // resets its flag, so it stays selected.
                if (mCurrent != null)
                    mCurrent.IsSelected = false;
                mCurrent = value;
                if (mCurrent != null)
                    mCurrent.IsSelected = true;
            }
        }
    }
}
