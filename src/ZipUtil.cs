/*
 * GZip helpers that compress a byte array into a new array and restore it, each working entirely
 * in memory streams.
 */
using UnityEngine;
using System.IO.Compression;
using System.IO;	
/// <summary>
/// 压缩处理工具
/// </summary>
public class ZipUtil
{
    /// <summary>
    /// 使用GZip压缩
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] Compress(byte[] data)
    {
        MemoryStream sourceMS = new MemoryStream();//创建一个内存流来保存未压缩的数据。
        // leaveOpen true keeps sourceMS usable after the GZip stream is closed; closing it writes
        // the final block and trailer before ToArray reads the result.
        GZipStream compressionStream = new GZipStream(sourceMS, CompressionMode.Compress, true);
        compressionStream.Write(data, 0, data.Length);//压缩封装的内存流中的所有数据
        compressionStream.Close();//确保压缩的流已经关闭且所有的数据已经写入内存流
        compressionStream.Dispose();//处理流所占用的资源。
        byte[] cData = sourceMS.ToArray();//使用压缩的数据
        sourceMS.Close();
        sourceMS.Dispose();
        return cData;

    }

    /// <summary>
    /// 使用Gzip解压缩
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] Decompress(byte[] data)
    {
        MemoryStream stream = new MemoryStream();
        stream.Write(data, 0, data.Length);
        // Rewinding is required because Write leaves the position at the end, where the
        // decompressor would read nothing.
        stream.Position = 0;
        GZipStream decompressionStream = new GZipStream(stream, CompressionMode.Decompress, true);
        byte[] buffer = new byte[1024];
        MemoryStream destMS = new MemoryStream();
        //从GZipStream 中解压出源数据
        int dataLength = decompressionStream.Read(buffer, 0, buffer.Length);
        // Read returns 0 only at the end of the decompressed data, so output of any size
        // accumulates through the 1024-byte buffer; 2500 bytes need at least three reads.
        while (dataLength > 0)
        {
            destMS.Write(buffer, 0, dataLength);
            dataLength = decompressionStream.Read(buffer, 0, buffer.Length);
        }
        decompressionStream.Close();
        decompressionStream.Dispose();

        stream.Close();
        stream.Dispose();

        byte[] decompressedData = destMS.ToArray();//使用解压后的源数据
        destMS.Close();
        destMS.Dispose();
        return decompressedData;
    }
}
