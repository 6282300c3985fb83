using System;

namespace Keysight.Wfe.Common
{
    /// <summary>
    /// Writable view of count items of an array from an offset. The view does not copy: reads
    /// and writes go to the array itself, so a segment can generate straight into a canvas.
    /// </summary>
    public class SubArray<T>
    {
        #region private members

        private T[] _array;
        private int _iOffset;
        private int _iCount;

        #endregion

        #region constructors

        public SubArray(T[] array, int offset, int count)
        {
            _array = array;
            _iOffset = offset;
            _iCount = count;
        }

        #endregion

        #region public members

        /// <summary>
        /// Number of items in the view.
        /// </summary>
        public int Length
        {
            get
            {
                return _iCount;
            }
        }

        /// <summary>
        /// Index relative to the offset; outside 0..Length - 1 it throws.
        /// </summary>
        public T this[long index]
        {
            get
            {
                if (index < 0 || index >= _iCount)
                    throw new IndexOutOfRangeException();
                return _array[_iOffset + index];
            }
            set
            {
                if (index < 0 || index >= _iCount)
                    throw new IndexOutOfRangeException();
                _array[_iOffset + index] = value;
            }
        }

        /// <summary>
        /// Copies the view into a new array.
        /// </summary>
        public T[] ToArray()
        {
            T[] oArray = new T[_iCount];
            Array.Copy(_array, _iOffset, oArray, 0, _iCount);
            return oArray;
        }

        #endregion
    }
}
