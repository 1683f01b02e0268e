/*
 * Wraps blocks of unmanaged memory so managed code can hand raw pointers to native calls and free
 * them deterministically. HGlobalMemory uses the HGlobal allocator, and CoTaskMemory uses the COM
 * task allocator. Each object owns one block: the constructor allocates it, and ResizeMemory frees
 * it and allocates a fresh one. Dispose or the finalizer releases the block and zeroes the
 * pointer. Size and IsValidPointer report on the block, and GetPtrAtOffset gives addresses inside
 * it.
 */
using System;
using System.Configuration.Install;
using System.DirectoryServices;
using System.Windows.Forms;
using System.Drawing;
using System.ServiceProcess;
using System.Web.Services;
using System.ServiceModel;
using System.Management;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CALNETEC.Common
{
    /// <summary>
    /// 글로벌 메모리 
    /// </summary>
    [Serializable()]
    public class HGlobalMemory : MarshalByRefObject, IDisposable
    {
        // 멤버 변수
        private int _size;
        /// <summary>
        /// Set by Dispose(bool) once the free succeeds; ResizeMemory checks it and throws, so a
        /// disposed object cannot get a new block.
        /// </summary>
        private Boolean _disposed = false;
        private IntPtr _memoryPointer = IntPtr.Zero;

        /// <summary>
        /// ySize : 할당 사이즈
        /// </summary>
        public HGlobalMemory(int ySize)
        {
            // The block holds ySize bytes with uninitialized contents; for example, 256 gives 256
            // bytes that the caller must fill before reading.
            _memoryPointer = Marshal.AllocHGlobal(ySize);
            _size = ySize;
        }

        public HGlobalMemory(IntPtr ySize)
        {
            _memoryPointer = Marshal.AllocHGlobal(ySize);
            // The size must fit in an int, because ToInt32 throws OverflowException on a 64-bit
            // process for larger values.
            _size = ySize.ToInt32();
        }

        /// <summary>
        /// member variable 의 초기화
        /// </summary>
        ~HGlobalMemory()
        {
            // The finalizer path frees the block when Dispose was never called.
            Dispose(false);
        }

        /// <summary>
        /// _memoryPointer 변수의 값을 반환(포인터)
        /// </summary>
        public IntPtr MemoryPointer
        {
            get { return _memoryPointer; }
        }

        /// <summary>
        ///  https://docs.microsoft.com/ko-kr/dotnet/api/system.runtime.interopservices.marshal.allochglobal?view=net-5.0                        
        /// </summary>
        /// <param name="ySize"></param>
        public void ResizeMemory(int ySize)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("HGlobalMemory");
            }
            
            // The old contents are not copied into the new block. The empty catch lets allocation
            // go ahead even if the free fails.
            try
            {
                // member variable 을 초기화
                if (_memoryPointer != IntPtr.Zero) Marshal.FreeHGlobal(_memoryPointer);
            }
            catch
            {
            }

            _memoryPointer = Marshal.AllocHGlobal(ySize);
            _size = ySize;
        }

        public void ResizeMemory(IntPtr ySize)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("HGlobalMemory");
            }
            
            // Same contract as the int overload: free the old block, then allocate a new,
            // uninitialized one of the given size.
            try
            {
                // member variable 을 초기화
                if (_memoryPointer != IntPtr.Zero) Marshal.FreeHGlobal(_memoryPointer);
            }
            catch
            {
            }

            _memoryPointer = Marshal.AllocHGlobal(ySize);
            _size = ySize.ToInt32();
        }

        /// <summary>
        /// member variable 의 초기화
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after an explicit Dispose keeps the finalizer from running
            // again for this object.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// member variable 의 초기화
        /// </summary>
        protected virtual void Dispose(bool yInDispose)
        {
            // yInDispose is not consulted, so the Dispose and finalizer paths free the block the
            // same way.
            try
            {
                if (_memoryPointer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(_memoryPointer);
                }
                _disposed = true;
            }
            catch
            {
            }

            // Zeroing the pointer makes a repeated Dispose skip the free, and makes Size and
            // IsValidPointer report no block.
            _memoryPointer = IntPtr.Zero;
        }

        /// <summary>
        /// 메모리 사이즈를 반환(_size의 값)
        /// </summary>
        public int Size
        {
            get
            {
                // Once the pointer is zero, for example after Dispose, this returns 0 even though
                // _size still holds the last allocated size.
                if (_memoryPointer != IntPtr.Zero)
                {
                    return _size;
                }
                return 0;
            }
        }

        /// <summary>
        /// _memoryPointer 값이 0이면 false
        /// </summary>
        public Boolean IsValidPointer
        {
            get
            {
                return _memoryPointer != IntPtr.Zero;
            }
        }

        /// <summary>
        /// Offset 만큼 이동된 포인터를 반환
        /// 글로벌 메모리의 Offset 만큼 이동된 포인터를 보여준다.
        /// </summary>
        /// <param name="yOffset">Offset</param>
        /// <returns>IntPtr</returns>
        public IntPtr GetPtrAtOffset(Int64 yOffset)
        {
            // The offset is not checked against Size; for example, a pointer of 0x1000 with offset
            // 16 gives 0x1010. Callers must keep the offset within 0 to Size - 1.
            return new IntPtr(_memoryPointer.ToInt64() + yOffset);
        }
    }

    /// <summary>
    /// 메모리 
    /// </summary>
    [Serializable()]
    public class CoTaskMemory : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// CoTaskMemory has no disposed flag, so calling ResizeMemory after Dispose allocates a new
        /// block.
        /// </summary>
        private int _size;
        private IntPtr _memoryPointer = IntPtr.Zero;

        public CoTaskMemory(int ySize)
        {
            _memoryPointer = Marshal.AllocCoTaskMem(ySize);
            _size = ySize;
        }

        ~CoTaskMemory()
        {
            Dispose(false);
        }

        public IntPtr MemoryPointer
        {
            get { return _memoryPointer; }
        }


        /// <summary>
        /// Frees the old block and allocates a new, uninitialized one of ySize bytes; the old
        /// contents are not carried over.
        /// </summary>
        public void ResizeMemory(int ySize)
        {
            try
            {
                if (_memoryPointer != IntPtr.Zero) Marshal.FreeCoTaskMem(_memoryPointer);
            }
            catch
            {
            }

            _memoryPointer = Marshal.AllocCoTaskMem(ySize);
            _size = ySize;
        }

        public void Dispose()
        {
            // No SuppressFinalize call here, so the finalizer still runs later, finds the pointer
            // zero and frees nothing.
            Dispose(true);
        }

        protected virtual void Dispose(bool yInDispose)
        {
            try
            {
                if (_memoryPointer != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(_memoryPointer);
                }
            }
            catch
            {
            }

            _memoryPointer = IntPtr.Zero;
        }

        public int Size
        {
            get
            {
                if (_memoryPointer != IntPtr.Zero)
                {
                    return _size;
                }
                return 0;
            }
        }

        public Boolean IsValidPointer
        {
            get
            {
                return _memoryPointer != IntPtr.Zero;
            }
        }

        /// <summary>
        /// Offset 만큼 이동된 포인터를 반환
        /// CotaskMemory의 Offset 만큼 이동된 포인터를 보여준다.
        /// </summary>
        /// <param name="yOffset">Offset</param>
        /// <returns>IntPtr</returns>
        public IntPtr GetPtrAtOffset(Int64 yOffset)
        {
            // The same rule as HGlobalMemory applies: the offset is unchecked and must stay within
            // 0 to Size - 1.
            return new IntPtr(_memoryPointer.ToInt64() + yOffset);
        }
    }
}
