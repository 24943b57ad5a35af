/*
 * Declares the entry points of a native face-detection library. make creates an instance handle,
 * and find_face searches encoded image bytes with it and returns the face corners through out
 * parameters. release frees the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace ImageProcessorModule
{
    internal class DlibFaceDetectLib
    {        
        [DllImport("dlib_face_detect.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr make();

        [DllImport("dlib_face_detect.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void release(IntPtr inst);

        [DllImport("dlib_face_detect.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int find_face(IntPtr inst, byte[] data, int data_size, 
                                           out int left, out int top, out int right, out int bottom);
    }
}
