using System;
using System.Collections.Generic;

namespace Karta.Painting.Gdi
{
	/// <summary>
	/// Contains buffers used by the GDI+ painter.
	/// </summary>
	public class GdiPainterBuffers : IDisposable
	{
		private bool disposed = false;

		/// <summary>
		/// The collection owns the buffers it holds. Clear and Dispose dispose every one of them.
		/// </summary>
		private Dictionary<string, GdiPainterBuffer> painterBuffers = new Dictionary<string,GdiPainterBuffer>();

		/// <summary>
		/// Adds a buffer for painting.
		/// </summary>
		/// <param name="bufferName">Specifies the type of painter buffer.</param>
		/// <param name="buffer">The painter buffer.</param>
		public void AddBuffer(string bufferName, GdiPainterBuffer buffer)
		{
			// Dictionary.Add throws ArgumentException on a duplicate name and
			// ArgumentNullException on a null name.
			this.painterBuffers.Add(bufferName, buffer);
		}

		/// <summary>
		/// Clears the painter buffers.
		/// </summary>
		public void Clear()
		{
			foreach (GdiPainterBuffer painterBuffer in this.painterBuffers.Values)
			{
				painterBuffer.Dispose();
			}

			this.painterBuffers.Clear();
		}

		/// <summary>
		/// Checks if a buffer exists.
		/// </summary>
		/// <param name="bufferName">The painter buffer name.</param>
		public bool ContainsBuffer(string bufferName)
		{
			return this.painterBuffers.ContainsKey(bufferName);
		}

		/// <summary>
		/// Gets a buffer.
		/// </summary>
		/// <param name="bufferName">The painter buffer name.</param>
		public GdiPainterBuffer GetBuffer(string bufferName)
		{
			// Throws KeyNotFoundException for an unknown name; check ContainsBuffer or use
			// PrepareBuffer instead.
			return this.painterBuffers[bufferName];
		}

		/// <summary>
		/// Make sure that the buffer of the specified dimensions exists and return it.
		/// </summary>
		/// <param name="bufferName">Buffer name.</param>
		/// <param name="width">Buffer width.</param>
		/// <param name="height">Buffer height.</param>
		/// <returns>The buffer of the specified dimensions.</returns>
		public GdiPainterBuffer PrepareBuffer(string bufferName, int width, int height)
		{
			GdiPainterBuffer buffer;

			// Width and height are used only when the buffer is created. An existing buffer keeps
			// its original size and is only cleared.
			if (!this.ContainsBuffer(bufferName))
			{
				buffer = new GdiPainterBuffer(bufferName, width, height);
				this.AddBuffer(bufferName, buffer);
			}
			else
			{
				buffer = this.GetBuffer(bufferName);

				buffer.Reinitialize();
			}

			return buffer;
		}

		/// <summary>
		/// Disposes of this object.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose method.
		/// </summary>
		/// <param name="disposing">True if called from Dispose()</param>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					// Disposes each buffer before emptying the dictionary.
					this.Clear();
				}

				this.disposed = true;
			}
		}
	}
}
