// Obfuscated type names that callers use for readable types (see SCOPE.md, "How names join").
global using TNK = A.MarkerAttribute;
global using UPK = ZALRELIN.Common.LogLevel;
global using CpuArchitecture = ZALRELIN.Common.ProcessorArchitecture;
