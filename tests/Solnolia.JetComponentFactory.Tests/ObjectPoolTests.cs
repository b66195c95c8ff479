/*
 * Tests the managed object-pool layer that sits over a native component factory. The static
 * constructor creates one native factory for the whole class and registers it, so every test
 * shares it. Each test therefore makes its own project pool under a fresh Guid: the pool is first
 * created natively and then loaded into the managed manager, and loading only succeeds for a Guid
 * the native manager already knows. The assertions then check that managed items, their events and
 * their lookups mirror what is held in the native pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JetComponentFactory.Native;
using Xunit;

namespace Solnolia.JetComponentFactory.Tests
{
    public unsafe class ObjectPoolTests
    {
        /// <summary>
        /// Shared by every test in the class. Pools stay apart only because each test uses a new
        /// Guid.
        /// </summary>
        private static readonly INativeComponentFactory* s_nativeFactory;

        // What the host does at start-up: create its native component factory and hand it to Solnolia.JetComponentFactory.
        static ObjectPoolTests()
        {
            s_nativeFactory = INativeComponentFactory.Create(IntPtr.Zero);
            // A static constructor runs before the first member access, so the factory is
            // registered before any test calls NativeComponents.GetObjectPoolMgr.
            ComponentFactory.CreateJetComponentFactory(s_nativeFactory);
        }

        // What the host does when a project is created or opened: a native pool, then LoadObjectPool.
        private static ObjectPool NewProjectPool(out Guid guid)
        {
            guid = Guid.NewGuid();
            // Guid.ToString gives the lower-case hyphenated form. The later upper-case lookup
            // still finds the pool, which shows that string lookups ignore case.
            s_nativeFactory->GetObjectPoolManager()->CreateObjectPool(guid.ToString(), "/tmp/" + guid + "/Project.jvp");
            // Returns true only because the native pool was just created; an unknown Guid gives
            // false, as the first test checks.
            Assert.True(NativeComponents.GetObjectPoolMgr().LoadObjectPool(guid));
            return NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(guid);
        }

        [Fact]
        public void ComponentFactory_HandsOutTheProjectPools()
        {
            ObjectPoolManager manager = NativeComponents.GetObjectPoolMgr();
            Assert.NotNull(manager);
            ObjectPool loaded = null;
            // ObjectPoolLoaded is raised during LoadObjectPool, so the handler has to be attached
            // before NewProjectPool runs.
            manager.ObjectPoolLoaded += pool => loaded = pool;

            Guid guid;
            ObjectPool objectPool = NewProjectPool(out guid);

            // The instance passed to the event must be the very one that GetProjectObjectPool
            // returns afterwards, not a second wrapper.
            Assert.Same(objectPool, loaded);
            Assert.True(objectPool.IsLoaded());
            Assert.Equal(guid, objectPool.GetProjectGuid());
            Assert.Equal("/tmp/" + guid + "/Project.jvp", objectPool.GetProjectFullFileName());
            Assert.Same(objectPool, manager.GetProjectObjectPool(guid.ToString().ToUpperInvariant()));
            // An unknown Guid yields null rather than an exception.
            Assert.Null(manager.GetProjectObjectPool(Guid.NewGuid()));
            Assert.False(manager.LoadObjectPool(Guid.NewGuid()));
        }

        [Fact]
        public void CreatedObjects_KeepNameIdTypeAndProperties()
        {
            Guid guid;
            ObjectPool objectPool = NewProjectPool(out guid);
            List<ObjectPoolItem> added = new List<ObjectPoolItem>();
            // ItemAdded fires once per created object, in creation order. Both the pool's
            // CreateNewObject and the static MacroItem.CreateNewObject raise it.
            objectPool.ItemAdded += added.Add;

            // The cast depends on the pool returning the subclass that matches the
            // NativeObjectType it is given.
            NumberVariableItem speed = (NumberVariableItem)objectPool.CreateNewObject(NativeObjectType.NumberVariable, false);
            speed.Name = "Speed";
            speed.Value = 12.5;
            speed.SourceNumber = 1000;
            MacroItem macro = (MacroItem)MacroItem.CreateNewObject(objectPool, false);

            Assert.Equal(new ObjectPoolItem[] { speed, macro }, added);
            Assert.NotEqual(speed.ObjectId, macro.ObjectId);
            Assert.Same(speed, NumberVariableItem.Get(speed.ObjectId, objectPool));
            // Get filters by type: an id that belongs to a number variable returns null through
            // MacroItem.Get.
            Assert.Null(MacroItem.Get(speed.ObjectId, objectPool));
            Assert.Same(speed, objectPool.GetAll().Single(item => item.Name == "Speed"));

            // A pool built again over the same native pool reads everything back from it.
            uint id = speed.ObjectId;
            // After the release the items are read back as new instances (NotSame) that still
            // carry the same name, value and source number. This proves the property setters wrote
            // through to the native objects.
            objectPool.ReleaseNative();
            ObjectPool reopened = NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(guid);
            // Fills the reopened pool from its native objects, so that the lookup by id that
            // follows can find the item.
            reopened.LoadAllObjects();
            NumberVariableItem again = NumberVariableItem.Get(id, reopened);
            Assert.NotSame(speed, again);
            Assert.Equal("Speed", again.Name);
            Assert.Equal(NativeObjectType.NumberVariable, again.Type);
            Assert.Equal(12.5, again.Value);
            Assert.Equal(1000, again.SourceNumber);
        }

        [Fact]
        public void GetAllVariables_ListsLiveVariablesAndTheReferencedOnes()
        {
            Guid guid;
            ObjectPool objectPool = NewProjectPool(out guid);
            ObjectPoolItem used = objectPool.CreateNewObject(NativeObjectType.BoolVariable, false);
            ObjectPoolItem unused = objectPool.CreateNewObject(NativeObjectType.StringVariable, false);
            ObjectPoolItem deleted = objectPool.CreateNewObject(NativeObjectType.NumberVariable, false);
            ObjectPoolItem macro = objectPool.CreateNewObject(NativeObjectType.Macro, false);
            // Records the bool variable as referenced by the macro; ReferencedObjects and
            // GetAllVariables(true) both reflect this below.
            objectPool.OnAddedToParent(macro, used);
            List<ObjectPoolItem> changed = new List<ObjectPoolItem>();
            objectPool.ItemChanged += changed.Add;

            // The host deletes an object from the variable grid's remove command.
            objectPool.GetNativeObjectPool()->DeleteObject(deleted.NativeObjectPtr);

            // A native delete raises ItemChanged, not a removal event, and only marks the item.
            // The item object stays alive with MarkedToDelete set.
            Assert.Equal(new[] { deleted }, changed);
            Assert.True(deleted.MarkedToDelete);
            // With false, the call leaves out items marked for deletion and non-variables such as
            // the macro. The result is sorted by ObjectId because only membership is being checked
            // here.
            Assert.Equal(new[] { used, unused }, objectPool.GetAllVariables(false).OrderBy(item => item.ObjectId));
            // With true, only variables that some object references are returned; here that is the
            // one the macro holds.
            Assert.Equal(new[] { used }, objectPool.GetAllVariables(true));
            Assert.Equal(new[] { used }, macro.ReferencedObjects);
        }

        [Fact]
        public void VariableListToXML_GivesNumberAndStringVariables()
        {
            Guid guid;
            ObjectPool objectPool = NewProjectPool(out guid);
            NumberVariableItem number = (NumberVariableItem)objectPool.CreateNewObject(NativeObjectType.NumberVariable, false);
            // A negative, fractional value checks the text form, which must come back exactly as
            // "-2.25".
            number.Value = -2.25;
            StringVariableItem text = (StringVariableItem)objectPool.CreateNewObject(NativeObjectType.StringVariable, false);
            text.Name = "Greeting";
            text.Value = "Hello";
            // Exists only to be left out: the node count at the end expects just the number and
            // the string entry.
            objectPool.CreateNewObject(NativeObjectType.BoolVariable, false);

            // Read as JetControls's TagView reads it.
            XmlDocument document = new XmlDocument();
            document.LoadXml(objectPool.VariableListToXML());
            XmlElement numberVar = (XmlElement)document.DocumentElement.SelectSingleNode("NumberVars/NumberVar");
            XmlElement stringVar = (XmlElement)document.DocumentElement.SelectSingleNode("StringVars/StringVar");

            Assert.Equal(number.ObjectId.ToString(), numberVar.GetAttribute("ObjectID"));
            // The name is never set here, so the test compares against whatever default name the
            // pool gave the item.
            Assert.Equal(number.Name, numberVar.GetAttribute("Name"));
            Assert.Equal("-2.25", numberVar.InnerText);
            Assert.Equal("Greeting", stringVar.GetAttribute("Name"));
            Assert.Equal("Hello", stringVar.InnerText);
            Assert.Equal(2, document.DocumentElement.SelectNodes("*/*").Count);
        }

        [Fact]
        public void ClosedProject_ReleasesItsPoolAndItems()
        {
            Guid guid;
            ObjectPool objectPool = NewProjectPool(out guid);
            ObjectPoolItem item = objectPool.CreateNewObject(NativeObjectType.BoolVariable, false);
            bool poolDisposed = false;
            objectPool.Disposed += () => poolDisposed = true;

            // Removing the native pool cascades into the managed layer: the pool raises Disposed,
            // its items are disposed, later calls throw ObjectDisposedException, and the manager
            // no longer knows the Guid.
            s_nativeFactory->GetObjectPoolManager()->RemoveObjectPool(guid.ToString());

            Assert.True(poolDisposed);
            Assert.True(item.IsDisposed);
            Assert.Throws<ObjectDisposedException>(() => objectPool.GetAll());
            Assert.Null(NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(guid));
        }
    }
}
