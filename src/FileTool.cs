/*
 * Small file helpers: GIF conversion is handed to AndroidUtil, and text files are read or written
 * whole through stream readers and writers.
 */
using System;
using System.IO;
using UnityEngine;


public class FileTool
{
    //转换gif
    public static void GifConvertPNG(string filePath)
    {
        //升级安卓用
        AndroidUtil.GifConvertPng(filePath);
    }
    //文本读取
    public static string ReadTXTFile(string filePath)
    {
        FileStream myFileStream = null;
        StreamReader sr = null;
        try
        {
            if(File.Exists(filePath))
            {
                myFileStream = new FileStream(filePath,FileMode.Open);
                sr = new StreamReader(myFileStream);
                string contentStr = "";
                string line;

                

                while (true)
                {
                    line = sr.ReadLine();
                    if (line != null)
                    {
                        // Peek looks ahead so a newline is added only between lines; a trailing
                        // line break in the file is dropped and \r\n endings come back as \n.
                        contentStr += line + (sr.Peek() >= 0 ? "\n" : ""); 
                    }
                    else
                    {
                        break; 
                    }

                }

                return contentStr; 
            }
            // A missing file yields null, not an empty string; the finally block still runs but
            // has nothing to close.
            return null; 
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
            }
            if (myFileStream != null)
            {
                myFileStream.Close(); 
            }
        }        
    }

    public static void WriteTXTFile(string filePath, string content)
    {
        StreamWriter sw; 

        // This constructor overwrites any existing file rather than appending to it.
        sw = new StreamWriter(filePath); 

        sw.Write(content); 
        sw.Close(); 
    }
}
