/*
 * Ties the user and level stores to an XML resource file and to the login and editing dialogs. The
 * constructor derives the file path and writes a template when no file exists. LoadData reads
 * settings, levels and users in that order, and SaveData writes them back, replacing each section.
 * Editing methods require a logged-in administrator, show error or confirmation boxes, and keep
 * m_nAdmins in step so the last administrator cannot be removed or demoted. ReloadData discards
 * in-memory state, reloads from the file and raises JetUserManagementReloaded.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JetUserManagementEncryption;

namespace Solnolia.JetUserManagementDotNet
{
    /// <summary>
    /// One XmlDocument serves the whole lifetime of the instance, and every load and save goes
    /// through it. The document therefore reflects the last load, save or template write.
    /// </summary>
    public class JetUserManagement
    {
        #region Public Properties

        /// <summary>
        /// Exposes the user dictionary through its interface. The setter casts back, so assigning
        /// anything other than a JetUserDictionary throws InvalidCastException; the same holds for
        /// JetLevelList below.
        /// </summary>
        public IJetUserList JetUserList
        {
            get { return m_jetUserDictionary; }
            internal set { m_jetUserDictionary = (JetUserDictionary) value; }
        }

        public IJetLevelList JetLevelList
        {
            get { return m_jetLevelDictionary; }
            internal set { m_jetLevelDictionary = (JetLevelDictionary) value; }
        }

        /// <summary>
        /// The value is only stored here. LoadGeneral and SaveGeneral read it from and write it to
        /// the file as an integer attribute.
        /// </summary>
        public bool SimplifiedLogin
        {
            get { return m_bSimplifiedLogin; }
            set
            {
                m_bSimplifiedLogin = value;
            }
        }

        /// <summary>
        /// Null when nobody is logged in; every administrator-only method checks this first.
        /// </summary>
        public JetUser LoggedInUser
        {
            get { return m_loggedInUser; }
            internal set { m_loggedInUser = value; }
        }

        #endregion

        #region Private Properties

        /// <summary>
        ///     The levels of the user management.
        /// </summary>
        internal JetLevelDictionary JetLevelDictionary
        {
            // Gives typed internal access to the same field that JetLevelList exposes, so
            // assigning here also replaces the store seen through the interface.
            get { return m_jetLevelDictionary; }
            set { m_jetLevelDictionary = value; }
        }

        /// <summary>
        ///     The users of the user management.
        /// </summary>
        internal JetUserDictionary JetUserDictionary
        {
            get { return m_jetUserDictionary; }
            set { m_jetUserDictionary = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        ///     Creates a new JetUserManagement based on the path passed in.
        /// </summary>
        /// <param name="strProjectPath">
        ///     The base project path where the files will be stored in an
        ///     associated JSR file (Solnolia System Resource File)
        /// </param>
        public JetUserManagement(string strProjectPath)
        {
            // Creates fresh, empty stores. Nothing is read from disk here, so users and levels
            // exist only after LoadData or ReloadData runs.
            JetUserDictionary = new JetUserDictionary();
            JetLevelDictionary = new JetLevelDictionary();

            SimplifiedLogin = false;

            m_nAdmins = 0;

            // First create the XML document, in case there are no users already.
            m_XmlDocument = new XmlDocument();

            if (strProjectPath != null)
            {
                // The file sits next to the project file with its extension replaced by the JSR
                // extension; for example, a path ending in plant.abc gives plant with that
                // extension in the same folder. A null path leaves m_strUserDataPath null and
                // skips file creation.
                m_strUserDataPath = Path.ChangeExtension(strProjectPath, ResFile.EXT_JSR);
            }

            // An existing file is never overwritten at construction; only a missing file is
            // created from the template.
            if ((m_strUserDataPath != null) && (!File.Exists(m_strUserDataPath)))
            {
                // Create a JSR file from the template if there is none.
                CreateJSRFile();
            }
        }

        /// <summary>
        ///     Creates a JSR file based on the XML template stored in the resources.
        /// </summary>
        public void CreateJSRFile()
        {
            // The in-memory document is replaced by the template and then written out, so any
            // loaded XML content is discarded. The user and level stores are left untouched.
            if (m_XmlDocument != null)
            {
                // Load the XML from the template
                m_XmlDocument.LoadXml(Properties.Resources.JETUSRMRXMLTEMPLATE);

                // Save the content of the file
                XmlUtils.SaveFormatted(m_XmlDocument, m_strUserDataPath);
            }
        }

        #endregion

        #region Reload

        public void ReloadData()
        {
            // New stores are created rather than reloading into the old ones, because AddJetUser
            // and AddLevel refuse duplicates and would otherwise keep stale entries.
            JetUserDictionary = new JetUserDictionary();
            JetLevelDictionary = new JetLevelDictionary();

            SimplifiedLogin = false;

            // LoadUsers recomputes the admin counter, so it must start from zero.
            m_nAdmins = 0;

            LoadData();
            
            // The event is raised after the load so that handlers see the new stores. With no
            // subscribers, the null-conditional call does nothing.
            FireUserManagementReloaded();
        }
        #endregion

        #region Public Methods
        /// <summary>
        ///     Saves the XMl document to a new filename.
        /// </summary>
        /// <param name="fullFileName">The path and filename of the new file.</param>
        /// <remarks>
        ///     This function loads and saves the file to store it using QtCrypt.
        ///     This is used when converting an older Solnolia function file that uses QtCrypt.
        /// </remarks>
        public void SaveQtConvertedUserFile(string fullFileName)
        {
            // Unlike ReloadData, the load here adds into the current stores. Entries already
            // present are kept, and only names and numbers not yet present are added.
            if (m_XmlDocument == null)
                return;
            LoadData();
            SaveGeneral();
            // QCrypt affects only the users section. Names and levels are encrypted with
            // StringQCrypt, and passwords are converted from the normal encryption to QCrypt.
            SaveUsers(EncryptDecryptMethod.CryptWithQCrypt);
            SaveLevels();
            // The result is written to fullFileName rather than m_strUserDataPath, so the regular
            // file keeps its content. The in-memory document now holds the converted content.
            XmlUtils.SaveFormatted(m_XmlDocument, fullFileName);

        }

        /// <summary>
        ///     Loads a user management file.
        /// </summary>
        ///  <remarks>
        ///     If an error occurs while loading, a lot of things might not be able to happen after this operation. Verify the file!
        /// </remarks>
        public void LoadData()
        {
            if (m_XmlDocument != null)
            {
                // Load replaces the document's content from the file, and XML or IO exceptions
                // raised by it propagate from here.
                m_XmlDocument.Load(m_strUserDataPath);

                LoadGeneral();
                // Levels are loaded before users because LoadUsers counts administrators through
                // IsAdministrator, which looks up each user's level in the level store.
                LoadLevels();
                LoadUsers();
            }
        }

        /// <summary>
        ///     Loads all the general settings of the JetUserManagement from the XmlDocument.
        /// </summary>
        private void LoadGeneral()
        {
            // Find the database general section
            var userMgrNode = m_XmlDocument.SelectSingleNode(Properties.Resources.JETUSERMGR);

            // A missing settings node leaves SimplifiedLogin at its current value. Otherwise the
            // attribute is read as an integer flag, with false as the default.
            if (userMgrNode != null)
            {
                // Load database general section content
                SimplifiedLogin = XmlUtils.ReadIntegerAttributeAsBool(userMgrNode, Properties.Resources.SIMPLIFIEDLOGIN, false);
            }
        }

        /// <summary>
        ///     Loads all the users of the JetUserManagement from the XmlDocument.
        /// </summary>
        private void LoadUsers()
        {
            // Find the database users section
            string strUsersXPath = string.Format("descendant::{0}/{1}", Properties.Resources.USERS,
                Properties.Resources.USER);

            // Matches every user element directly under a users element anywhere in the document,
            // in document order.
            var usersNodes = m_XmlDocument.SelectNodes(strUsersXPath);

            if (usersNodes != null)
            {
                // Load the database users
                foreach (XmlNode userNode in usersNodes)
                {
                    if (userNode.Attributes != null)
                    {
                        string strUserName = userNode.Attributes.GetNamedItem(Properties.Resources.USERNAME).Value;

                        // The name is decrypted with the fixed JETUSERMGMT resource string as the
                        // key. It must be decrypted first, because the plain name is the key for
                        // the level.
                        Encryption.StringCrypt(strUserName, Properties.Resources.JETUSERMGMT, ref strUserName,
                            Encryption.CryptDirectionType.Decrypt);

                        string strLevel = userNode.Attributes.GetNamedItem(Properties.Resources.LEVEL).Value;

                        Encryption.StringCrypt(strLevel, strUserName, ref strLevel,
                            Encryption.CryptDirectionType.Decrypt);

                        // A level that does not parse as an unsigned number falls back to the
                        // guest level instead of failing the load.
                        if (!uint.TryParse(strLevel, out uint nLevel))
                        {
                            nLevel = JetLevel.m_nGuestLevel;
                        }

                        // The password stays in its stored encrypted form; JetUser.Login encrypts
                        // the candidate to compare against it.
                        string strPassword = userNode.Attributes.GetNamedItem(Properties.Resources.PASSWORD).Value;

                        // A duplicate name is skipped and not counted. m_nAdmins grows only for
                        // users that were actually added and hold level 1 with the administrator
                        // description.
                        if (JetUserDictionary.AddJetUser(strUserName, strPassword, nLevel))
                        {
                            if (IsAdministrator(strUserName))
                            {
                                m_nAdmins++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Loads all the levels of the JetUserManagement from the XmlDocument.
        /// </summary>
        private void LoadLevels()
        {
            // Find the database levels section
            string strLevelsXPath = string.Format("descendant::{0}/{1}", Properties.Resources.LEVELS,
                Properties.Resources.LEVEL);

            var levelsNodes = m_XmlDocument.SelectNodes(strLevelsXPath);

            if (levelsNodes != null)
            {
                // Load the database levels
                foreach (XmlNode node in levelsNodes)
                {
                    if (node.Attributes != null)
                    {
                        // The parse result is ignored, so a number that fails to parse becomes 0
                        // and is added as level 0.
                        uint.TryParse(
                            node.Attributes.GetNamedItem(Properties.Resources.LEVELNO).Value,
                            out uint nLevel);

                        string strDescription =
                            node.Attributes.GetNamedItem(Properties.Resources.DESCRIPTION).Value;

                        // Duplicate numbers in the file are skipped, so the first description seen
                        // is kept.
                        JetLevelDictionary.AddLevel(nLevel, strDescription);
                    }
                }
            }
        }

        /// <summary>
        ///     Saves the JetUserManagement to an XmlDocument.
        /// </summary>
        public void SaveData()
        {
            // Each section is rebuilt from the in-memory stores, and then the whole document is
            // written to the regular file. A null document skips saving entirely.
            if (m_XmlDocument != null)
            {
                SaveGeneral();
                SaveUsers(EncryptDecryptMethod.CryptWithEncryption);
                SaveLevels();

                XmlUtils.SaveFormatted(m_XmlDocument, m_strUserDataPath);
            }
        }

        /// <summary>
        /// Selects the cipher for names and levels and whether passwords are converted. The normal
        /// encryption writes the stored password as is, while QCrypt re-encrypts it.
        /// </summary>
        private enum EncryptDecryptMethod
        {
            CryptWithEncryption,
            CryptWithQCrypt
        }

        /// <summary>
        ///     Saves all the general settings of the JetUserManagement and its properties to an XmlDocument.
        /// </summary>
        private void SaveGeneral()
        {
            // Find the database general section
            var userMgrNode = m_XmlDocument.SelectSingleNode(Properties.Resources.JETUSERMGR);
            // Store the database general section content
            XmlUtils.WriteBoolAsIntegerAttribute(userMgrNode, Properties.Resources.SIMPLIFIEDLOGIN, SimplifiedLogin);
        }

        /// <summary>
        ///     Saves all the users of the JetUserManagement and its properties to an XmlDocument.
        /// </summary>
        private void SaveUsers(EncryptDecryptMethod encryptDecryptMethod)
        {
            // Find the database users section
            string strUsersXPath = string.Format("descendant::{0}", Properties.Resources.USERS);

            // Only the first users element is rewritten, and if the document has none, no users
            // are saved.
            var xmlUsers = m_XmlDocument.SelectSingleNode(strUsersXPath);

            if (xmlUsers == null)
            {
                return;
            }

            // Remove the users database section
            xmlUsers.RemoveAll();

            // Store the database users section content
            foreach (var item in JetUserDictionary)
            {
                // The section was emptied with RemoveAll above, which also drops its attributes,
                // so every save writes the full user set afresh. Iterating the dictionary rather
                // than the display list writes users in dictionary enumeration order.
                var jetUser = item.Value;
                var xmlUser = m_XmlDocument.CreateElement(Properties.Resources.USER);

                if (xmlUser.Attributes != null)
                {
                    var attribute = m_XmlDocument.CreateAttribute(Properties.Resources.USERNAME);

                    var strUserName = jetUser.Username;
                    switch (encryptDecryptMethod)
                    {
                        case EncryptDecryptMethod.CryptWithEncryption:
                            // The name uses the fixed resource key, matching the decrypt in
                            // LoadUsers. The level below uses the plain username as its key
                            // instead.
                            Encryption.StringCrypt(strUserName, Properties.Resources.JETUSERMGMT, ref strUserName,
                                Encryption.CryptDirectionType.Encrypt);
                            break;
                        case EncryptDecryptMethod.CryptWithQCrypt:
                            Encryption.StringQCrypt(strUserName, Properties.Resources.JETUSERMGMT, ref strUserName,
                                Encryption.CryptDirectionType.Encrypt);
                            break;
                        default:
                            // This branch cannot be reached with the two defined values; it only
                            // catches an integer cast outside them.
                            throw new ArgumentOutOfRangeException(nameof(encryptDecryptMethod), encryptDecryptMethod, null);
                    }

                    attribute.Value = strUserName;
                    xmlUser.Attributes.Append(attribute);

                    attribute = m_XmlDocument.CreateAttribute(Properties.Resources.LEVEL);

                    var strLevel = jetUser.Level.ToString();
                    switch (encryptDecryptMethod)
                    {
                        case EncryptDecryptMethod.CryptWithEncryption:
                            // Keyed by jetUser.Username, the plain name, not by the encrypted
                            // strUserName computed above.
                            Encryption.StringCrypt(strLevel, jetUser.Username, ref strLevel, Encryption.CryptDirectionType.Encrypt);
                            break;
                        case EncryptDecryptMethod.CryptWithQCrypt:
                            Encryption.StringQCrypt(strLevel, jetUser.Username, ref strLevel, Encryption.CryptDirectionType.Encrypt);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(encryptDecryptMethod), encryptDecryptMethod, null);
                    }

                    attribute.Value = strLevel;
                    xmlUser.Attributes.Append(attribute);

                    attribute = m_XmlDocument.CreateAttribute(Properties.Resources.PASSWORD);
                    switch (encryptDecryptMethod)
                    {
                        case EncryptDecryptMethod.CryptWithEncryption:
                            // The stored password is already encrypted with the normal method, so
                            // it is written unchanged.
                            attribute.Value = jetUser.Password;
                            break;
                        case EncryptDecryptMethod.CryptWithQCrypt:
                            //Decrypt the password first, because it is already encrypted
                            var strPassword = jetUser.Password;
                            // Decrypting with the normal method and then encrypting with QCrypt,
                            // both keyed by the plain username, yields the QCrypt form of the same
                            // plain password.
                            Encryption.StringCrypt(strPassword, jetUser.Username, ref strPassword, Encryption.CryptDirectionType.Decrypt);
                            Encryption.StringQCrypt(strPassword, jetUser.Username, ref strPassword, Encryption.CryptDirectionType.Encrypt);
                            attribute.Value = strPassword;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(encryptDecryptMethod), encryptDecryptMethod, null);
                    }
                    xmlUser.Attributes.Append(attribute);

                    xmlUsers.AppendChild(xmlUser);
                }
            }
        }

        /// <summary>
        ///     Saves all the levels of the JetUserManagement and its properties to an XmlDocument.
        /// </summary>
        private void SaveLevels()
        {
            // Find the database levels settings section from the XmlDocument
            string strLevelsXPath = string.Format("descendant::{0}", Properties.Resources.LEVELS);

            // As with users, only the first levels element is rebuilt, and a document without one
            // saves no levels.
            var xmlLevels = m_XmlDocument.SelectSingleNode(strLevelsXPath);

            if (xmlLevels == null)
            {
                return;
            }

            // Remove the levels database settings section
            xmlLevels.RemoveAll();

            // Store the database levels section content
            foreach (var item in JetLevelDictionary)
            {
                var jetLevel = item.Value;
                var xmlLevel = m_XmlDocument.CreateElement(Properties.Resources.LEVEL);

                if (xmlLevel.Attributes != null)
                {
                    var attribute = m_XmlDocument.CreateAttribute(Properties.Resources.LEVELNO);
                    // Unlike the user attributes, the level number and description are written in
                    // plain text.
                    attribute.Value = jetLevel.Level.ToString();
                    xmlLevel.Attributes.Append(attribute);

                    attribute = m_XmlDocument.CreateAttribute(Properties.Resources.DESCRIPTION);
                    attribute.Value = jetLevel.Description;
                    xmlLevel.Attributes.Append(attribute);

                    xmlLevels.AppendChild(xmlLevel);
                }
            }
        }

        #endregion

        #region Dialog Box Methods

        /// <summary>
        ///     Shows the login dialog box.
        /// </summary>
        /// <returns>True if logged in successfully, otherwise false.</returns>
        public bool Login()
        {
            var logInForm = new LoginForm(this);

            // True means only that the dialog closed with OK; this method itself never sets
            // LoggedInUser.
            if (logInForm.ShowDialog().Equals(DialogResult.OK))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Sets the LoggedInUser to null effectively logging out the current user.
        /// </summary>
        public void Logout()
        {
            // With LoggedInUser null, every administrator-only method returns false at once
            // without showing a message.
            LoggedInUser = null;
        }

        /// <summary>
        ///     Shows the change password dialog box for a given username.
        /// </summary>
        /// <param name="strUserName">The username of the quried user to change the password for.</param>
        /// <returns>True if the password could be change through the dialog box, otherwise false.</returns>
        public bool ChangePassword(string strUserName)
        {
            var changePasswordForm = new ChangePasswordForm(strUserName, this);

            return changePasswordForm.ShowDialog().Equals(DialogResult.OK);
        }

        /// <summary>
        ///     Shows the edit levels dialog box.
        /// </summary>
        /// <returns>True if the levels were changed through the dialog box, otherwise false.</returns>
        public bool EditLevels()
        {
            var editLevelForm = new EditLevelForm(this);

            editLevelForm.ShowDialog();

            // Whatever the dialog returns, the method reports the form's IsDirty flag.
            return editLevelForm.IsDirty;
        }
        #endregion

        #region JetLevel and JetUser Management

        /// <summary>
        ///     Checks if a user is an administrator.
        /// </summary>
        /// <param name="strUserName">The username for the JetUser to check if is an administrator.</param>
        /// <returns>True if the JetUser the username for is an administrator, otherwise false.</returns>
        public bool IsAdministrator(string strUserName)
        {
            // An unknown name leaves jetUser null, giving false.
            JetUserDictionary.TryGetValue(strUserName, out var jetUser);

            if (jetUser != null)
            {
                JetLevelDictionary.TryGetValue(jetUser.Level, out var jetLevel);

                // There should not be other users with admin level!
                if (jetLevel != null)
                {
                    // Both the number 1 and the ADMINISTRATOR description are required. Level 1
                    // with a different description, or another number described as administrator,
                    // does not count.
                    if (jetLevel.Level.Equals(JetLevel.m_nAdminLevel) &&
                        jetLevel.Description.Equals(Properties.Resources.ADMINISTRATOR))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///     Removes the user for the given username from the JetUserDictionary.
        /// </summary>
        /// <param name="strUserName">The username of the JetUser to remove.</param>
        /// <returns>True if the JetUser for the username could be removed, otherwise false.</returns>
        public bool RemoveUser(string strUserName)
        {
            // We check if the logged in user is an administrator, because
            // GUI elements aren't restricted to users without privileges
            // or atleast a message is shown.
            if (!IsLoggedInUserAdministrator())
            {
                return false;
            }

            // Check if its the logged in user trying to remove himself
            if (LoggedInUser.Username.Equals(strUserName))
            {
                // IsLoggedInUserAdministrator returned true only with a user logged in, so
                // LoggedInUser is not null here. A user can never remove their own account.
                MessageBox.Show(Properties.Resources.CANTREMOVELOGGEDINUSER,
                    Properties.Resources.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // Whether the target is an administrator is decided before removal, while it can still
            // be looked up, and an m_nAdmins below 2 means it is the last one. For example, with
            // an m_nAdmins of 1 the removal is refused; with 2 it may proceed, and the count then
            // drops to 1.
            bool bWasAdmin = IsAdministrator(strUserName);

            if (bWasAdmin && (m_nAdmins < 2))
            {
                MessageBox.Show(Properties.Resources.DELETING_ALL_ADMINS,
                    Properties.Resources.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // Check if it is the guest user that should be removed
            if (strUserName.Equals(Properties.Resources.GUEST))
            {
                // The guest account is recognised by its name, the GUEST resource, not by its
                // level.
                MessageBox.Show(Properties.Resources.DELETING_GUEST,
                    Properties.Resources.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            if (MessageBox.Show(string.Format(Properties.Resources.PROMPT_DEL_USER, strUserName),
                Properties.Resources.QUESTION, MessageBoxButtons.YesNo, MessageBoxIcon.Question).Equals(DialogResult.Yes))
            {
                // The counter changes only when the user confirmed and the removal actually
                // happened.
                if (JetUserDictionary.RemoveJetUser(strUserName))
                {
                    if (bWasAdmin)
                    {
                        m_nAdmins--;
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Changes the username for the given username from the JetUserDictionary.
        /// </summary>
        /// <param name="strNewUserName">The new username to change the old username to.</param>
        /// <param name="jetUser">The JetUser to change the username for.</param>
        /// <returns>True if the JetUser for the given username could be changed, otherwise false.</returns>
        public bool ChangeUserName(string strNewUserName, JetUser jetUser)
        {
            // We check if the logged in user is an administrator, because
            // GUI elements aren't restricted to users without privileges
            // or atleast a message is shown.
            if (!IsLoggedInUserAdministrator())
            {
                return false;
            }

            // Check if it is the guest user that should be renamed
            if (jetUser.Username.Equals(Properties.Resources.GUEST))
            {
                // As with removal, the guest account is recognised by name. After this check, the
                // dictionary still refuses an unchanged or already taken new name.
                MessageBox.Show(Properties.Resources.RENAMING_GUEST,
                    Properties.Resources.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            return (JetUserDictionary.ChangeUserName(strNewUserName, jetUser));
        }

        /// <summary>
        ///     Shows the add a new JetUser dialog box.
        /// </summary>
        /// <param name="jetUser">The new JetUsers created from the Add JetUser dialog box.</param>
        /// <returns>True if the JetUser could be added, otherwise false.</returns>
        public bool AddUser(out JetUser jetUser)
        {
            var addUserForm = new AddUserForm(this);

            jetUser = null;


            if (addUserForm.ShowDialog().Equals(DialogResult.OK))
            {
                jetUser = addUserForm.User;

                // The new user counts as an administrator only if it is in the user store with
                // level 1 and the administrator description; otherwise the counter is unchanged.
                if (IsAdministrator(jetUser.Username))
                {
                    m_nAdmins++;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        ///     Changes the specified user to the specifed level.
        /// </summary>
        /// <param name="strUserName">The user to change the level for.</param>
        /// <param name="nLevel">The level to change to.</param>
        /// <returns>True if the registered user could be changed to the specified level, otherwise false.</returns>
        public bool ChangeUserLevel(string strUserName, uint nLevel)
        {
            // We check if the logged in user is an administrator, because
            // GUI elements aren't restricted to users without privileges
            // or atleast a message is shown.
            if (!IsLoggedInUserAdministrator())
            {
                return false;
            }

            // This is to keep track of the number of administrators
            if (JetUserDictionary.JetUserExists(strUserName))
            {
                var jetUser = JetUserDictionary[strUserName];

                // Here an administrator is judged by level number alone, without the description
                // check that IsAdministrator applies.
                bool bWasAdmin = jetUser.Level.Equals(JetLevel.m_nAdminLevel);

                // Setting the same level again is refused, so a false result also means nothing
                // changed.
                if (!JetUserDictionary[strUserName].Level.Equals(nLevel))
                {
                    JetUserDictionary[strUserName].Level = nLevel;

                    bool bIsAdmin = jetUser.Level.Equals(JetLevel.m_nAdminLevel);

                    // The counter moves only when level 1 is crossed: leaving it decrements the
                    // count and reaching it increments the count. A move between two other levels
                    // leaves the count alone.
                    if (bWasAdmin && !bIsAdmin)
                    {
                        m_nAdmins--;
                    }
                    else if (!bWasAdmin & bIsAdmin)
                    {
                        m_nAdmins++;
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///     Changes a specified old level to a specified new level.
        /// </summary>
        /// <param name="nOldLevel">The level to change.</param>
        /// <param name="nNewLevel">The level to change the old level to.</param>
        /// <returns>True if the quiered level could be changed to the specified new level, otherwise false.</returns>
        public bool ChangeLevel(uint nOldLevel, uint nNewLevel)
        {
            // We check if the logged in user is an administrator, because
            // GUI elements aren't restricted to users without privileges
            // or atleast a message is shown.
            if (!IsLoggedInUserAdministrator())
            {
                return false;
            }

            // First change the level in the JetLevelDictionary for adding and removing to the dictionary bindings works
            if (JetLevelDictionary.ChangeLevel(nOldLevel, nNewLevel))
            {
                // Then check if one or more users use the level, and update them with the new level
                foreach (var jetUser in JetUserDictionary.UserList)
                {
                    // ChangeUserLevel only rewrites Level and never adds or removes list items, so
                    // the enumeration stays valid. It also adjusts m_nAdmins when a user moves off
                    // or onto level 1.
                    if (jetUser.Level.Equals(nOldLevel))
                    {
                        ChangeUserLevel(jetUser.Username, nNewLevel);
                    }
                }

                // The dictionary refuses an nNewLevel that already exists, so users of the old
                // level are never merged into another existing level.
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Gets a JetLevel with a specified level from the JetLevelDictionary.
        /// </summary>
        /// <param name="nLevel">The level to query.</param>
        /// <param name="jetLevel">The JetLevel for the quiered level, otherwise null.</param>
        /// <returns>True if a JetLevel with the specified level could be found, otherwise false.</returns>
        public bool GetLevel(uint nLevel, out JetLevel jetLevel)
        {
            return JetLevelDictionary.GetLevel(nLevel, out jetLevel);
        }

        /// <summary>
        ///     Checks if a JetUser with a specified username exists in the JetUserDictionary.
        /// </summary>
        /// <param name="strUserName">The username to check for in the JetUserDictionary.</param>
        /// <returns>True if a JetUser with the specified username exists in the JetUserDictionary, otherwise false.</returns>
        public bool JetUserExists(string strUserName)
        {
            return JetUserDictionary.JetUserExists(strUserName);
        }

        /// <summary>
        ///     Removes the level for a given JetLevel
        /// </summary>
        /// <param name="nLevel">The level to remove</param>
        /// <returns>True if the registered level could be removed, otherwise false.</returns>
        public bool RemoveJetLevel(uint nLevel)
        {
            // The built-in levels are refused here with a message, before the silent refusal in
            // JetLevelDictionary.RemoveJetLevel.
            if (nLevel.Equals(JetLevel.m_nAdminLevel))
            {
                MessageBox.Show(Properties.Resources.REMOVE_ADMIN_LEVEL, Properties.Resources.ERROR,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            if (nLevel.Equals(JetLevel.m_nGuestLevel))
            {
                MessageBox.Show(Properties.Resources.REMOVE_GUEST_LEVEL, Properties.Resources.ERROR,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            if (JetUserDictionary.IsJetLevelUsed(nLevel, out uint nNoOfUsers))
            {
                string strPrompt;
                // The user count picks the singular or plural prompt; for example, three users
                // produce the multi-user text formatted with 3.
                if (nNoOfUsers > 1)
                {
                    strPrompt = string.Format(Properties.Resources.PROMPT_DEL_USED_LEVEL_MULTI, nNoOfUsers);
                }
                else
                {
                    strPrompt = Properties.Resources.PROMPT_DEL_USED_LEVEL_SINGLE;
                }

                // Cancel keeps both the level and its users. OK moves the users down first, so
                // that no user keeps a removed level number.
                if (MessageBox.Show(strPrompt, Properties.Resources.ERROR,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Hand).Equals(DialogResult.Cancel))
                {
                    return false;
                }
                else
                {
                    // Find the next level closest to the user level and replace it with that
                    uint nNextHighestLevel = JetLevelDictionary.GetNextHighestLevel(nLevel);

                    // The replacement is the nearest lower existing level, never below the admin
                    // level; for example, removing 50 from levels 1, 10, 50, 255 moves its users
                    // to 10. Each move goes through ChangeUserLevel, which returns false and
                    // leaves the user unchanged unless an administrator is logged in.
                    foreach (var jetUser in JetUserList.UserList)
                    {
                        if (jetUser.HasUserLevel(nLevel))
                        {
                            // ChangeUserLevel keeps track of the number of administrators
                            ChangeUserLevel(jetUser.Username, nNextHighestLevel);
                        }
                    }
                }
            }

            // Reached when the level is unused or its users were moved; an unknown number returns
            // false.
            return JetLevelDictionary.RemoveJetLevel(nLevel);
        }

        /// <summary>
        ///     Used when showing the DataGridView JetUser context menu.
        /// </summary>
        /// <param name="strUserName">The username to query.</param>
        /// <returns>True if the level of the user for the username given can be changed, otherwise false.</returns>
        public bool IsUserLevelChangeable(string strUserName)
        {
            // We should not be able to change a users level if the user:
            // - Is not logged in
            if (LoggedInUser == null)
            {
                return false;
            }

            // - Is not an administrator
            if (!IsLoggedInUserAdministrator())
            {
                return false;
            }

            // - is the logged in user
            if (LoggedInUser.Username.Equals(strUserName))
            {
                // A user can never change their own level.
                return false;
            }

            // - is the last administrator and the password to be changed is that of an administrator.
            // - therefore you should create another administrator, so you can lower the level
            // - of the user you want to change the level for!
            if (IsAdministrator(strUserName) && (m_nAdmins == 1))
            {
                // Blocked only when the target is the single remaining administrator; with an
                // m_nAdmins of 2, either administrator can still be demoted.
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Checks if the logged in user is an administrator.
        /// </summary>
        /// <returns>True if the loged in user is an administrator, otherwise false.</returns>
        private bool IsLoggedInUserAdministrator()
        {
            // With nobody logged in, the method returns false without a message; a logged-in
            // non-administrator gets the access-denied box.
            if (LoggedInUser == null)
            {
                return false;
            }

            if (!IsAdministrator(LoggedInUser.Username))
            {
                MessageBox.Show(Properties.Resources.ADMINISTRATORPRIVILIGESNEEDED, Properties.Resources.ACCESS_DENIED,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            return true;
        }
        #endregion

        #region Private Members

        /// <summary>
        ///     The full pathname to the user managements JSR file.
        /// </summary>
        private string m_strUserDataPath;

        /// <summary>
        ///     The XmlDocument of the user managements JSR file.
        /// </summary>
        private XmlDocument m_XmlDocument;

        /// <summary>
        ///     Used to keep track of the users.
        /// </summary>
        private JetUserDictionary m_jetUserDictionary;

        /// <summary>
        ///     Used to keep track of the levels.
        /// </summary>
        private JetLevelDictionary m_jetLevelDictionary;

        /// <summary>
        ///     True if simplefied login is enabled, otherwise false.
        /// </summary>
        private bool m_bSimplifiedLogin;

        /// <summary>
        ///     The user currrently logged in, otherwise null if no user is logged in.
        /// </summary>
        private JetUser m_loggedInUser;

        /// <summary>
        ///     Used for keeping track and rejecting deletion of the last administrator user.
        /// </summary>
        private uint m_nAdmins;
        #endregion

        /// <summary>
        /// Raised only by ReloadData, after the stores have been replaced and reloaded.
        /// </summary>
        public event EventHandler<EventArgs> JetUserManagementReloaded;

        private void FireUserManagementReloaded()
        {
            JetUserManagementReloaded?.Invoke(this, new EventArgs());
        }
    }
}
