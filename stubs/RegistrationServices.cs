// Stand-in for the COM registration of .NET classes that Windows does and Mono lacks (its RegistrationServices
// throws NotImplementedException): the members that Form1 calls, writing the keys of HKEY_CLASSES_ROOT through
// Microsoft.Win32.Registry, which Mono keeps in files under MONO_REGISTRY_PATH. Built into the program only off Windows.
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Win32;

namespace System.Runtime.InteropServices
{
	public class RegistrationServices
	{
		public Type[] GetRegistrableTypesInAssembly(Assembly assembly)
		{
			List<Type> types = new List<Type>();
			foreach (Type type in assembly.GetExportedTypes())
			{
				if (type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null && IsComVisible(type))
					types.Add(type);
			}
			return types.ToArray();
		}

		public string GetProgIdForType(Type type)
		{
			object[] progIds = type.GetCustomAttributes(typeof(ProgIdAttribute), false);
			if (progIds.Length > 0)
				return ((ProgIdAttribute)progIds[0]).Value;
			return type.FullName;
		}

		public bool RegisterAssembly(Assembly assembly, AssemblyRegistrationFlags flags)
		{
			Type[] types = GetRegistrableTypesInAssembly(assembly);
			foreach (Type type in types)
			{
				string clsid = ClsidOf(type);
				// Unlike .NET's RegistrationServices, this stub writes no default values on the
				// ProgId and CLSID keys, and no mscoree.dll or ThreadingModel under
				// InprocServer32.
				using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(GetProgIdForType(type) + "\\CLSID"))
					key.SetValue("", clsid);
				using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("CLSID\\" + clsid + "\\InprocServer32"))
				{
					key.SetValue("Class", type.FullName);
					key.SetValue("Assembly", assembly.FullName);
					if ((flags & AssemblyRegistrationFlags.SetCodeBase) != 0)
						key.SetValue("CodeBase", assembly.CodeBase);
				}
			}
			return types.Length > 0;
		}

		public bool UnregisterAssembly(Assembly assembly)
		{
			Type[] types = GetRegistrableTypesInAssembly(assembly);
			foreach (Type type in types)
			{
				Registry.ClassesRoot.DeleteSubKeyTree(GetProgIdForType(type), false);
				Registry.ClassesRoot.DeleteSubKeyTree("CLSID\\" + ClsidOf(type), false);
			}
			return types.Length > 0;
		}

		// The key name of a class under CLSID, the same for registering and unregistering it.
		static string ClsidOf(Type type)
		{
			return type.GUID.ToString("B").ToUpper();
		}

		// A class is COM-visible unless ComVisible(false) stands on it, or on its assembly and not overridden on it.
		static bool IsComVisible(Type type)
		{
			object[] visible = type.GetCustomAttributes(typeof(ComVisibleAttribute), false);
			if (visible.Length == 0)
				visible = type.Assembly.GetCustomAttributes(typeof(ComVisibleAttribute), false);
			return visible.Length == 0 || ((ComVisibleAttribute)visible[0]).Value;
		}
	}
}
