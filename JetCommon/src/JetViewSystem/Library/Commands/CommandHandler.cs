namespace Solnolia.Common.JetViewSystem.Library.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Solnolia.Common.Components.CommandTaskHandler;
    using Solnolia.Common.Components.Extensions;
    using Solnolia.Common.JetViewSystem.Library.DataClasses;

    /// <summary>
    /// The command handler.
    /// </summary>
    public static class CommandHandler
    {
        #region Library

        /// <summary>
        /// The write.
        /// </summary>
        /// <param name="library">
        /// The library.
        /// </param>
        /// <returns>
        /// The <see cref="Command"/>.
        /// </returns>
        public static Command Write(Library library)
        {
            // The factories check their arguments at once. Errors inside the commands are only
            // traced when Execute runs.
            if (library == null)
            {
                throw new ArgumentNullException("library");
            }

            // A single library is wrapped as a sequence, because the write command takes many.
            return new CmdWriteLibrary { Libraries = library.ToEnumerable<Library>() };
        }

        /// <summary>
        /// The load.
        /// </summary>
        /// <param name="library">
        /// The library.
        /// </param>
        /// <param name="reload">
        /// The reload.
        /// </param>
        /// <returns>
        /// The <see cref="Command"/>.
        /// </returns>
        public static Command Load(Library library, bool reload = false)
        {
            if (library == null)
            {
                throw new ArgumentNullException("library");
            }

            // reload is false by default, so listeners get ComponentsAdded. When it is true they
            // get ComponentsChanged.
            return new CmdLoadLibrary { Reload = reload, Library = library };
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        /// <param name="library">
        /// The library.
        /// </param>
        /// <returns>
        /// The <see cref="Command"/>.
        /// </returns>
        public static Command Dispose(Library library)
        {
            if (library == null)
            {
                throw new ArgumentNullException("library");
            }

            return new CmdDisposeLibrary { Library = library };
        }
        #endregion Library

        #region Component

        /// <summary>
        /// The add components.
        /// </summary>
        /// <param name="composite">
        /// The composite.
        /// </param>
        /// <param name="components">
        /// The components.
        /// </param>
        /// <param name="moveComponents">
        /// The move components.
        /// </param>
        /// <returns>
        /// The <see cref="Command"/>.
        /// </returns>
        public static Command AddComponents(JVLibComposite composite, List<JVLibComponent> components, bool moveComponents)
        {
            if (composite == null)
            {
                throw new ArgumentNullException("composite");
            }

            // A null components list leaves Components unset on the command.
            var cmd = new CmdAddComponents { Target = composite, MoveComponents = moveComponents };

            if (components != null)
            {
                // The list is copied, so later changes the caller makes to it do not affect the
                // command.
                cmd.Components = components.ToList();
            }

            return cmd;
        }

        /// <summary>
        /// The remove.
        /// </summary>
        /// <param name="components">
        /// The components.
        /// </param>
        /// <returns>
        /// The <see cref="Command"/>.
        /// </returns>
        public static Command Remove(List<JVLibComponent> components)
        {
            if (components == null)
            {
                throw new ArgumentNullException("components");
            }

            // Copied here as well. An empty list is accepted and only writes nothing.
            return new CmdRemoveComponents { Components = components.ToList() };
        }

        /// <summary>
        /// The export.
        /// </summary>
        /// <param name="library">
        /// The library.
        /// </param>
        /// <param name="exportfilePath">
        /// The exportfile path.
        /// </param>
        /// <returns>
        /// The <see cref="Command"/>.
        /// </returns>
        public static Command Export(Library library, string exportfilePath)
        {
            if (library == null)
            {
                throw new ArgumentNullException("library");
            }

            // A blank path is rejected with ArgumentNullException even when the string is not
            // null.
            if (string.IsNullOrWhiteSpace(exportfilePath))
            {
                throw new ArgumentNullException("exportfilePath");
            }

            return new CmdExportLibrary { Library = library, ExportFilePath = exportfilePath };
        }

        /// <summary>
        /// The import.
        /// </summary>
        /// <param name="library">
        /// The library.
        /// </param>
        /// <param name="importfilePath">
        /// The importfile path.
        /// </param>
        /// <returns>
        /// The <see cref="Command"/>.
        /// </returns>
        public static Command Import(Library library, string importfilePath)
        {
            if (library == null)
            {
                // This check throws ArgumentException, while the other factories throw
                // ArgumentNullException for a null library.
                throw new ArgumentException("library");
            }

            if (string.IsNullOrWhiteSpace(importfilePath))
            {
                throw new ArgumentNullException("importfilePath");
            }

            return new CmdImportLibrary { Library = library, ImportfilePath = importfilePath };
        }

        /// <summary>
        /// The change name.
        /// </summary>
        /// <param name="component">
        /// The component.
        /// </param>
        /// <param name="newName">
        /// The new name.
        /// </param>
        /// <returns>
        /// The <see cref="Command"/>.
        /// </returns>
        public static Command ChangeName(JVLibComponent component, string newName)
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }

            if (string.IsNullOrWhiteSpace(newName))
            {
                throw new ArgumentNullException("newName");
            }

            return new CmdRenameComponent { Component = component, NewName = newName };
        }

        /// <summary>
        /// The find component.
        /// </summary>
        /// <param name="splittedfullPathName"> the splitted full path of the wanted component.</param>
        /// <param name="resultAction"> the action to call after the component is found (null if not found) </param>
        /// <param name="waitForinitializationTime"> the time to wait for Librarymanager.Initialized </param>
        /// <typeparam name="TType">
        /// the type of the wanted component (for type casting)
        /// </typeparam>
        /// <returns>
        /// the found component
        /// </returns>
        public static Command<TType> FindComponent<TType>(string[] splittedfullPathName, Action <TType> resultAction, TimeSpan waitForinitializationTime)
            where  TType : JVLibComponent
        {
            // An empty path array is rejected with ArgumentNullException, the same as a null one.
            if (splittedfullPathName == null || splittedfullPathName.Length < 1)
            {
                throw new ArgumentNullException("splittedfullPathName");
            }

            var cmd = new CmdFindComponent<TType>
                          {
                              Path = splittedfullPathName,
                              ResultAction = resultAction,
                              WaitForinitializationTime = waitForinitializationTime
                          };

            return cmd;
        }

        #endregion Component
    }
}
