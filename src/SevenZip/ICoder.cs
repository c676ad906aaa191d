/*
 * Contracts an LZMA coder offers besides coding itself. There is a progress sink taking input and
 * output sizes, and a setter taking property identifiers with their values as two arrays. A
 * matching pair lets an encoder write its properties to a stream and a decoder take them back as a
 * byte array.
 */
using System.IO;

namespace SevenZip
{
	public interface ICodeProgress
	{
		/// <summary>
		/// Callback progress.
		/// </summary>
		/// <param name="inSize">
		/// Input size. -1 if unknown.
		/// </param>
		/// <param name="outSize">
		/// Output size. -1 if unknown.
		/// </param>
		void SetProgress(long inSize, long outSize);
	};

	public interface ISetCoderProperties
	{
		/// <summary>
		/// Set the properties for compressing.
		/// </summary>
		/// <param name="propIDs">
		/// The property identifiers.
		/// </param>
		/// <param name="properties">
		/// The values of properties.
		/// </param>
		void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
	};

	public interface IWriteCoderProperties
	{
		/// <summary>
		/// Write the properties in output stream (in order to use it in decoder).
		/// </summary>
		/// <param name="outStream">
		/// </param>
		void WriteCoderProperties(System.IO.Stream outStream);
	}

	public interface ISetDecoderProperties
	{
		/// <summary>
		/// Set decoder properties.
		/// </summary>
		/// <param name="properties">
		/// The stream to read the properties from.
		/// </param>
		void SetDecoderProperties(byte[] properties);
	};
}
