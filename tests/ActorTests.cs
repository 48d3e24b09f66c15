/*
 * Tests actors made by an ActorFactory, either from XML files packed into a temporary zip archive
 * or built directly in code. Every test shares the EngineThread fixture of the "Engine"
 * collection, and calls that must happen on the engine go through mEngine.Run. xUnit creates a new
 * instance for each test, so each test gets its own temporary directory, created in the
 * constructor and deleted with its contents in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;
using ClosedCAVE;
using ClosedCAVE.Actors;
using ClosedCAVE.Components;
using ClosedCAVE.Components.Serialization;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Logic;
using ClosedCAVE.Resources;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Actors built from XML resources by the ActorFactory, their components and copies, and the
    /// position serializer.
    /// </summary>
    [Collection("Engine")]
    public class ActorTests : IDisposable
    {
        private readonly EngineThread mEngine;
        /// <summary>
        /// A random name, so tests that run in the same temp folder never share archives.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ActorTests(EngineThread pEngine)
        {
            mEngine = pEngine;
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        /// <summary>A game logic whose factory reads the given archive.</summary>
        private class TestLogic : GameLogic
        {
            public TestLogic(string pResourceUri)
            {
                // The three process factories below return null, so only this factory is ever used
                // from this logic.
                ActorFactory = new ActorFactory(this, ResourceFileFactory.CreateFromUri(pResourceUri));
            }
            public override StartupProcess CreateStartupProcess() { return null; }
            public override GameInitProcess CreateGameInitProcess() { return null; }
            public override MainMenuProcess CreateMainMenuProcess() { return null; }
        }

        private static Vector3F PositionOf(IActor pActor)
        {
            // If the actor has no CPosition, GetComponent gives null and reading Position throws a
            // NullReferenceException.
            return ((CPosition)pActor.GetComponent(CPosition.CTYPE)).Position;
        }

        [Fact]
        public void AnActorTreeIsBuiltFromXmlWithAnActorRefAndRunsItsLifeCycle()
        {
            // ship.xml holds a Position, an element the factory does not know, two nested actors
            // and an ActorRef. The checks below show that the unknown element does not stop the
            // build and that the ActorRef becomes a child named Engine.
            string uri = ResourceTests.MakeArchive(mDir, ResourceFileFactory.PREFIX_ZIP, new Dictionary<string, byte[]>
            {
                { "ship.xml", Encoding.UTF8.GetBytes(
                    "<Actor Name=\"Ship\"><Position X=\"1\" Y=\"2\" Z=\"3\"/><Unknown/>" +
                    "<Actor Name=\"Cockpit\"><Actor Name=\"Pilot\"/></Actor><ActorRef ResourceID=\"engine.xml\"/></Actor>") },
                { "engine.xml", Encoding.UTF8.GetBytes("<Actor Name=\"Engine\"><Position Y=\"-5\"/></Actor>") },
            });
            mEngine.StartExample();
            var logic = new TestLogic(uri);
            // The factory is initialised before any actor is created from a resource.
            logic.ActorFactory.Init();

            IActor ship = logic.ActorFactory.CreateActorFromXmlResource("ship.xml");
            // The life-cycle hooks run on the engine thread in this order: add, init, post-init,
            // then one update with 20 and 20.
            mEngine.Run(() =>
            {
                ship.OnAdd(null);
                ship.OnInit();
                ship.OnPostInit();
                ship.OnUpdate(20, 20);
            });

            IActor cockpit = ship.GetFirstByName("Cockpit");
            IActor pilot = ship.GetFirstByName("Pilot");
            IActor engine = ship.GetFirstByName("Engine");
            Assert.Same(ship, cockpit.Parent);
            Assert.Same(cockpit, pilot.Parent);
            Assert.Same(ship, engine.Parent);
            // The set holds four entries only if all four IDs differ.
            Assert.Equal(4, new HashSet<int> { ship.ID, cockpit.ID, pilot.ID, engine.ID }.Count);
            Assert.Equal(new Vector3F(1, 2, 3), PositionOf(ship));
            // Engine's Position gives only Y, so X and Z come out as 0.
            Assert.Equal(new Vector3F(0, -5, 0), PositionOf(engine));
            // Cockpit's element has no Position child, so it gets no CPosition component.
            Assert.False(cockpit.HasComponent(CPosition.CTYPE));
        }

        [Fact]
        public void ComponentsAreAddedFoundAndRemovedByType()
        {
            // This archive is never read here, because the actor is built with CreateActor and not
            // from a resource.
            IActor actor = new TestLogic("zipresource:none").ActorFactory.CreateActor("Crate");
            var position = new CPosition();
            actor.AddComponent(position, true);
            Assert.Same(position, actor.GetComponent(CPosition.CTYPE));
            // A second component of the same type throws, and the first one stays in place.
            Assert.Throws<ArgumentException>(() => actor.AddComponent(new CPosition(), true));

            Assert.True(actor.RemoveComponent(CPosition.CTYPE));
            Assert.False(actor.HasComponent(CPosition.CTYPE));
            Assert.Null(actor.GetComponent(CPosition.CTYPE));
            // Removing a type that is no longer present returns false and does not throw.
            Assert.False(actor.RemoveComponent(CPosition.CTYPE));

            var again = new CPosition();
            actor.AddComponent(again, true);
            Assert.Same(again, actor.GetComponent(CPosition.CTYPE));
        }

        [Fact]
        public void ACopyGetsNewIDsAndCopiesOfTheComponentsAndChildren()
        {
            ActorFactory factory = new TestLogic("zipresource:none").ActorFactory;
            IActor ship = factory.CreateActor("Ship");
            IActor cockpit = factory.CreateActor("Cockpit");
            ship.AddComponent(new CPosition(new Vector3F(1, 2, 3)), true);
            ship.AddChild(cockpit, true);

            // The copy is taken before the engine starts, and only the copy goes through OnAdd and
            // OnInit.
            IActor copy = ship.Copy();
            mEngine.StartExample();
            mEngine.Run(() =>
            {
                copy.OnAdd(null);
                copy.OnInit();
            });

            Assert.Equal("Ship", copy.Name);
            Assert.NotEqual(ship, copy);
            Assert.Equal(new Vector3F(1, 2, 3), PositionOf(copy));
            // The copy holds its own CPosition object with the same value, not the original
            // instance.
            Assert.NotSame(ship.GetComponent(CPosition.CTYPE), copy.GetComponent(CPosition.CTYPE));
            IActor cockpitCopy = copy.GetFirstByName("Cockpit");
            Assert.NotNull(cockpitCopy);
            Assert.NotEqual(cockpit, cockpitCopy);
            Assert.Same(copy, cockpitCopy.Parent);
        }

        [Fact]
        public void ThePositionSerializerRoundTripsThroughXmlAndBinary()
        {
            var serializer = new CPositionSerializer();
            var position = new CPosition(new Vector3F(1.5f, -2, 1e6f));

            XElement xml = serializer.ToXml(position);
            Assert.Equal("Position", xml.Name.LocalName);
            // A whole number is written without decimals, so -2 becomes "-2". The round trip
            // parses the text back, so 1.5 and 1e6 must survive being written as strings.
            Assert.Equal("-2", xml.Attribute("Y").Value);
            Assert.Equal(position.Position, ((CPosition)serializer.FromXml(XElement.Parse(xml.ToString()))).Position);

            // Written behind two bytes into a buffer that is too small, which grows.
            byte[] data = new byte[4];
            // There are 12 bytes of data at offset 2 in a 4-byte array, so the array grows to
            // exactly 2 + 12 = 14 bytes.
            Assert.Equal(12, serializer.ToBinary(position, ref data, 2));
            Assert.Equal(14, data.Length);
            int length;
            // Reading starts at the same offset 2, and length reports the same 12 bytes that
            // ToBinary wrote.
            Assert.Equal(position.Position, ((CPosition)serializer.FromBinary(ref data, 2, out length)).Position);
            Assert.Equal(12, length);
        }
    }
}
