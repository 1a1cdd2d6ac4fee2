// The settings that the install leaves under HKLM\Software\EvveRix.co.uk\mAutoArch: the values
// that Options > Defaults sets, and MyDocsOnly. Run with Mono's C# shell: csharp setup/settings.cs
using Microsoft.Win32;
var key = Registry.LocalMachine.CreateSubKey(@"Software\EvveRix.co.uk\mAutoArch");
key.SetValue("TimeInterval", 4, RegistryValueKind.DWord);
key.SetValue("TimeUnits", "Weeks");
key.SetValue("MoveFiles", 0, RegistryValueKind.DWord);
key.SetValue("MoveFilesTo", "");
key.SetValue("WhenSpace", 1, RegistryValueKind.DWord);
key.SetValue("WhenSpaceValue", 5, RegistryValueKind.DWord);
key.SetValue("WhenTime", 1, RegistryValueKind.DWord);
key.SetValue("WhenTimeValue", "23:30");
key.SetValue("MyDocsOnly", 1, RegistryValueKind.DWord);
key.Close();
