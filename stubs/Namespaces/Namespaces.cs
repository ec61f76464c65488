// Stand-in for outside namespaces the program imports but takes nothing from
// (vbAccelerator device management, HW controls): they only need to exist.
namespace vbAccelerator.Components.DeviceManagement { }

namespace HW.Controls { }
