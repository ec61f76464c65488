using System.Windows.Forms;
using FI_PlugIn;

namespace PRINODOR
{
}
