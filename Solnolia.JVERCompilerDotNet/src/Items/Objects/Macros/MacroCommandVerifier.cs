/*
 * Checks every macro held by the object compiler. Each command name is checked against the active
 * hardware display's template. Commands that call an STX function also get their value/type
 * parameter pairs checked. Problems are reported through the error and warning loggers rather than
 * by exceptions.
 */
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using System;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Macros
{
    class MacroCommandVerifier
    {
        private ObjectCompiler ObjectCompiler;
        public MacroCommandVerifier(ObjectCompiler objectCompiler)
        {
            this.ObjectCompiler = objectCompiler;
        }

        public void VerifyMacros()
        {
            System.Collections.Generic.List<Macro> macros = this.ObjectCompiler.Macros;
            // With no macros the hardware file is not read at all.
            if (macros.Count == 0)
            {
                return;
            }
            JVDisplayTemplate displayTemplate = null;
            JVDisplay activeDisplayFromHardwareFile = JVDisplay.GetActiveDisplayFromHardwareFile(this.ObjectCompiler.Compiler.ProjectFilePath, JVDisplayType.HardwareDisplay);
            // If the template cannot be obtained, error 3602 is logged and the display check is
            // skipped for every command, but the STX checks still run.
            try
            {
                displayTemplate = activeDisplayFromHardwareFile.GetDisplayTemplate();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(3602, -1, new object[] {
                    ex.Message
                });
            }
            foreach (Macro macro in macros)
            {
                foreach (MacroCommand macroCommand in macro.MacroCommands)
                {
                    if (displayTemplate != null && !displayTemplate.SupportsCommand(macroCommand.Name))
                    {
                        // An unsupported command is only a warning (1050) and does not stop
                        // checking.
                        WarningLogger.Log(1050, macro.RID, new object[]
                        {
                            macroCommand.Name
                        });
                    }
                    if (macroCommand.IsCallSTXCommandEx)
                    {
                        this.VerifySTXCommand(macroCommand);
                    }
                }
            }
        }

        /// <summary>
        /// Parameters after index 0 are read in pairs, with the value at i and the type at i+1;
        /// with five parameters the pairs are (1,2) and (3,4). A type that is missing or is not an
        /// STX variable type logs 3000 for that pair.
        /// </summary>
        private void VerifySTXCommand(MacroCommand command)
        {
            int paramCount = command.GetParamCount();
            for (int i = 1; i < paramCount; i += 2)
            {
                MacroCommandParam valueParam = command.GetParam(i);
                MacroCommandParam typeParam = command.GetParam(i + 1);
                if (typeParam == null || typeParam.Type != CompilerValueType.STXVarType)
                {
                    ErrorLogger.Log(3000, command.Parent.RID, new object[]
                    {
                        command.CmdLine
                    });
                }
                else
                {
                    STXVarType sTXVarType = CompilerUtil.GetSTXVarType(typeParam.Value);
                    // Only direct values are checked; an indirect value passes once its type
                    // parameter is accepted.
                    if (!valueParam.IsIndirect)
                    {
                        switch (sTXVarType)
                        {
                            case STXVarType.STXTypeRefString:
                            {
                                // String references need no literal check, and the loop moves on
                                // to the next pair.
                                continue;
                            }
                            case STXVarType.STXTypeUnknown:
                            {
                                ErrorLogger.Log(3001, command.Parent.RID, new object[]
                                {
                                    command.CmdLine,
                                    typeParam.Value
                                });
                                break;
                            }
                            case STXVarType.STXTypeLong:
                            case STXVarType.STXTypeDouble:
                            {
                                // Surrounding quotes and spaces are removed before parsing, so "\"
                                // 42 \"" is read as 42; double parsing uses the current culture.
                                // Types not listed in this switch are accepted without a value
                                // check.
                                string text = valueParam.Value;
                                text = text.Trim("\" ".ToCharArray());
                                bool bParsed = false;
                                if (sTXVarType == STXVarType.STXTypeDouble)
                                {
                                    double dValue;
                                    bParsed = double.TryParse(text, out dValue);
                                }
                                else
                                {
                                    long lValue;
                                    bParsed = long.TryParse(text, out lValue);
                                }
                                // A value that does not parse as the declared type logs 3002 with
                                // the command line, the value and the type.
                                if (!bParsed)
                                {
                                    ErrorLogger.Log(3002, command.Parent.RID, new object[]
                                    {
                                        command.CmdLine,
                                        valueParam.Value,
                                        typeParam.Value
                                    });
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
