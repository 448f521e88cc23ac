using System.Runtime.CompilerServices;

// The task panes in VelriLiaOffice use the XAML fields SendChatBtn and InputChatText, which are
// internal.
[assembly: InternalsVisibleTo("VelriLiaOffice")]
