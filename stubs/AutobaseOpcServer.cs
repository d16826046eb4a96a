// Stand-in for AutobaseOpcServer.dll, the OPC DA server whose classes RegisterOpcServer COM-registers:
// one COM-visible class with a ProgId and a Guid. Built into stubs/payload/.
using System.Runtime.InteropServices;

namespace AutobaseOpcServer
{
	[ComVisible(true)]
	[ProgId("Autobase.OpcServer")]
	[Guid("6E2B1C7A-3F4D-4B8E-9A51-2C7D8E9F0A13")]
	public class OpcServer
	{
	}
}
