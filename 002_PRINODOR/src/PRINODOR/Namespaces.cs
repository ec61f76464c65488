// The program's own namespaces that are imported where nothing is taken from them yet.
namespace UJ.Controls.Waveform { }

namespace UJ.Helpers { }

namespace ujConfig { }

namespace PRINODOR.Globals { }

namespace PRINODOR.Controls { }

namespace PRINODOR.lgLCD { }
