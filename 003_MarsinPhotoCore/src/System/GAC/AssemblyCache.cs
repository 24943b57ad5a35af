/*
 * Declares the COM interfaces, structs and flag enums needed to call the Fusion assembly cache API
 * from managed code. IAssemblyCache installs, uninstalls and queries assemblies and creates cache
 * items; IAssemblyCacheItem writes an item through streams and then commits or aborts it;
 * IAssemblyEnum walks assemblies one at a time. The enums supply the flag, property and
 * disposition values that those calls take and return.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace System.GAC
{
	/// <summary>
	/// Bit flags, so ZAP | GAC is 1 | 2 = 3 and holds both caches in one value.
	/// </summary>
	[Flags]
	public enum ASM_CACHE_FLAGS
	{
		ASM_CACHE_ZAP = 1,
		ASM_CACHE_GAC = 2,
		ASM_CACHE_DOWNLOAD = 4
	}

	[Flags]
	public enum ASM_CMP_FLAGS
	{
		NAME = 1,
		MAJOR_VERSION = 2,
		MINOR_VERSION = 4,
		BUILD_NUMBER = 8,
		REVISION_NUMBER = 16,
		PUBLIC_KEY_TOKEN = 32,
		CULTURE = 64,
		CUSTOM = 128,
		/// <summary>
		/// ALL is 255, the sum of bits 1 through 128, so it covers every field above; DEFAULT (256)
		/// lies outside that mask.
		/// </summary>
		ALL = 255,
		DEFAULT = 256
	}

	[Flags]
	public enum ASM_DISPLAY_FLAGS
	{
		VERSION = 1,
		CULTURE = 2,
		PUBLIC_KEY_TOKEN = 4,
		PUBLIC_KEY = 8,
		CUSTOM = 16,
		PROCESSORARCHITECTURE = 32,
		LANGUAGEID = 64
	}

	/// <summary>
	/// Numbered from 0 with no explicit values, so inserting a member shifts every later one;
	/// ASM_NAME_MAX_PARAMS comes out as 20, the count of members before it.
	/// </summary>
	public enum ASM_NAME
	{
		ASM_NAME_PUBLIC_KEY,
		ASM_NAME_PUBLIC_KEY_TOKEN,
		ASM_NAME_HASH_VALUE,
		ASM_NAME_NAME,
		ASM_NAME_MAJOR_VERSION,
		ASM_NAME_MINOR_VERSION,
		ASM_NAME_BUILD_NUMBER,
		ASM_NAME_REVISION_NUMBER,
		ASM_NAME_CULTURE,
		ASM_NAME_PROCESSOR_ID_ARRAY,
		ASM_NAME_OSINFO_ARRAY,
		ASM_NAME_HASH_ALGID,
		ASM_NAME_ALIAS,
		ASM_NAME_CODEBASE_URL,
		ASM_NAME_CODEBASE_LASTMOD,
		ASM_NAME_NULL_PUBLIC_KEY,
		ASM_NAME_NULL_PUBLIC_KEY_TOKEN,
		ASM_NAME_CUSTOM,
		ASM_NAME_NULL_CUSTOM,
		ASM_NAME_MVID,
		ASM_NAME_MAX_PARAMS
	}

	/// <summary>
	/// Sequential layout with Unicode strings makes the managed fields line up with the native
	/// struct and marshals the path as wide characters.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ASSEMBLY_INFO
	{
		public uint cbAssemblyInfo;
		public uint dwAssemblyFlags;
		public ulong uliAssemblySizeInKB;
		public string pszCurrentAssemblyPathBuf;
		public uint cchBuf;
	}

	public enum CREATE_ASM_NAME_OBJ_FLAGS
	{
		CANOF_PARSE_DISPLAY_NAME = 1,
		CANOF_SET_DEFAULT_VALUES = 2
	}

	/// <summary>
	/// Same layout rules as ASSEMBLY_INFO; arrays of this struct are passed to the cache calls as
	/// native arrays.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct FUSION_INSTALL_REFERENCE
	{
		public uint cbSize;
		public uint dwFlags;
		public Guid guidScheme;
		public string szIdentifier;
		public string szNonCannonicalData;
	}

	public enum IASSEMBLYCACHE_INSTALL_FLAG
	{
		IASSEMBLYCACHE_INSTALL_FLAG_REFRESH = 1,
		IASSEMBLYCACHE_INSTALL_FLAG_FORCE_REFRESH = 2
	}

	public enum IASSEMBLYCACHE_UNINSTALL_DISPOSITION
	{
		IASSEMBLYCACHE_UNINSTALL_DISPOSITION_UNINSTALLED = 1,
		IASSEMBLYCACHE_UNINSTALL_DISPOSITION_STILL_IN_USE = 2,
		IASSEMBLYCACHE_UNINSTALL_DISPOSITION_ALREADY_UNINSTALLED = 3,
		IASSEMBLYCACHE_UNINSTALL_DISPOSITION_DELETE_PENDING = 4,
		IASSEMBLYCACHE_UNINSTALL_DISPOSITION_HAS_INSTALL_REFERENCES = 5,
		IASSEMBLYCACHE_UNINSTALL_DISPOSITION_REFERENCE_NOT_FOUND = 6
	}

	/// <summary>
	/// The Guid must equal the native interface ID, and the methods must keep the native vtable
	/// order, because reordering them calls the wrong native slot.
	/// </summary>
	[ComImport]
	[Guid("e707dcde-d1cd-11d2-bab9-00c04f8eceae")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAssemblyCache
	{
		/// <summary>
		/// PreserveSig returns the HRESULT as an int instead of throwing, so callers must check it;
		/// pulDisposition carries an IASSEMBLYCACHE_UNINSTALL_DISPOSITION value.
		/// </summary>
		[PreserveSig]
		int UninstallAssembly(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName, [MarshalAs(UnmanagedType.LPArray)] FUSION_INSTALL_REFERENCE[] pRefData, out uint pulDisposition);

		[PreserveSig]
		int QueryAssemblyInfo(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName, ref ASSEMBLY_INFO pAsmInfo);

		[PreserveSig]
		int CreateAssemblyCacheItem(uint dwFlags, IntPtr pvReserved, out IAssemblyCacheItem ppAsmItem, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName);

		[PreserveSig]
		int CreateAssemblyScavenger([MarshalAs(UnmanagedType.IUnknown)] out object ppAsmScavenger);

		[PreserveSig]
		int InstallAssembly(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszManifestFilePath, [MarshalAs(UnmanagedType.LPArray)] FUSION_INSTALL_REFERENCE[] pRefData);
	}

	[ComImport]
	[Guid("9E3AAEB4-D1CD-11D2-BAB9-00C04F8ECEAE")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAssemblyCacheItem
	{
		/// <summary>
		/// Without PreserveSig, these methods turn a failing HRESULT into an exception instead of
		/// returning it.
		/// </summary>
		void CreateStream(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszStreamName, uint dwFormat, uint dwFormatFlags, out IStream ppIStream, ref long puliMaxSize);
		void Commit(uint dwFlags, out long pulDisposition);
		void AbortItem();
	}

	[ComImport]
	[Guid("21b8916c-f28e-11d2-a473-00c04f8ef448")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAssemblyEnum
	{
		/// <summary>
		/// GetNextAssembly also uses PreserveSig, so its outcome, including failure, shows up only
		/// in the returned int.
		/// </summary>
		[PreserveSig]
		int GetNextAssembly(IntPtr pvReserved, out IAssemblyName ppName, uint dwFlags);

		[PreserveSig]
		int Reset();

		[PreserveSig]
		int Clone(out IAssemblyEnum ppEnum);
	}

	[ComImport]
	[Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAssemblyName
	{
		[PreserveSig]
		int SetProperty(ASM_NAME PropertyId, IntPtr pvProperty, uint cbProperty);

		[PreserveSig]
		int GetProperty(ASM_NAME PropertyId, IntPtr pvProperty, ref uint pcbProperty);

		[PreserveSig]
		int Finalize();

		[PreserveSig]
		int GetDisplayName([Out, MarshalAs(UnmanagedType.LPWStr)] Text.StringBuilder szDisplayName, ref uint pccDisplayName, ASM_DISPLAY_FLAGS dwDisplayFlags);

		[PreserveSig]
		int BindToObject(ref Guid refIID, [MarshalAs(UnmanagedType.IUnknown)] object pUnkSink, [MarshalAs(UnmanagedType.IUnknown)] object pUnkContext, [MarshalAs(UnmanagedType.LPWStr)] string szCodeBase, long llFlags, IntPtr pvReserved, uint cbReserved, out IntPtr ppv);

		[PreserveSig]
		int GetName(ref uint lpcwBuffer, [Out, MarshalAs(UnmanagedType.LPWStr)] Text.StringBuilder pwzName);

		[PreserveSig]
		int GetVersion(out uint pdwVersionHi, out uint pdwVersionLow);

		[PreserveSig]
		int IsEqual(IAssemblyName pName, ASM_CMP_FLAGS dwCmpFlags);

		[PreserveSig]
		int Clone(out IAssemblyName pName);
	}

	/// <summary>
	/// Calls into fusion.dll, which exists only on Windows.
	/// </summary>
	public static class AssemblyCache
	{
		[DllImport("fusion.dll")]
		private static extern int CreateAssemblyEnum(out IAssemblyEnum ppEnum, IntPtr pUnkReserved, IAssemblyName pName, ASM_CACHE_FLAGS dwFlags, IntPtr pvReserved);

		public static IAssemblyEnum CreateGACEnum()
		{
			IAssemblyEnum asmEnum;
			Marshal.ThrowExceptionForHR(CreateAssemblyEnum(out asmEnum, IntPtr.Zero, null, ASM_CACHE_FLAGS.ASM_CACHE_GAC, IntPtr.Zero));
			return asmEnum;
		}

		public static string GetDisplayName(IAssemblyName name, ASM_DISPLAY_FLAGS flags)
		{
			uint size = 0;
			name.GetDisplayName(null, ref size, flags);
			var result = new Text.StringBuilder((int)size);
			name.GetDisplayName(result, ref size, flags);
			return result.ToString();
		}

		public static string GetName(IAssemblyName name)
		{
			uint size = 0;
			name.GetName(ref size, null);
			var result = new Text.StringBuilder((int)size);
			name.GetName(ref size, result);
			return result.ToString();
		}
	}
}
