/*
 * Stores a width by height grid in one flat row-major array, where cell (x, y) lives at index x +
 * y * width. Example: with width 4, cell (1, 2) is at index 9.
 */
#define CODE_ANALYSIS

namespace Valtenor.DataStructures
{
    using System;
    using System.Globalization;

    public class Array2<T>
    {
        private T[] data;
        private int width;
        private int height;

        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        public int Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        /// <summary>
        /// The flat array is sized once here; later assignments to Width or Height do not resize
        /// it.
        /// </summary>
        public Array2(int width, int height)
        {
            this.width = width;
            this.height = height;
            data = new T[width * height];
        }

        public T GetValue(int x, int y)
        {
            int indexInOneDimension = x + y * width;

            // Rejects coordinates outside the grid, since an out-of-range x could otherwise map to
            // a valid index in another row.
            if (x >= width || x < 0 || y >= height || y < 0)
            {
                throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, "x={0}, y={1} is out of range", x, y));
            }
            
            return data[indexInOneDimension];
        }

        public void SetValue(T value, int x, int y)
        {
            int indexInOneDimension = x + y * width;
            data[indexInOneDimension] = value;
        }
        
        /// <summary>
        /// Fills every cell with the same value; for reference types each cell holds the same
        /// instance.
        /// </summary>
        public void Initialize(T initialValue)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = initialValue;
            }
        }
    }
}
