using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using System.Text;

using ClosedCAVE.Exceptions;
using ClosedCAVE.Components;
using ClosedCAVE.Helper.Xml;
using ClosedCAVE.Components.Serialization;
using ClosedCAVE.Resources;

namespace ClosedCAVE.Actors
{
    public class ActorFactory
    {
        #region variables
        protected int mLastActorID;
        #endregion

        #region properties
        public IResourceFile Resources
        {
            get;
            protected set;
        }

        public IGameLogic GameLogic
        {
            get;
            protected set;
        }

        protected SortedDictionary<string, IComponentSerializer> Serializers
        {
            get;
            set;
        }
        #endregion

        public ActorFactory(IGameLogic pGameLogic, IResourceFile pResourceFile)
        {
            if (pGameLogic == null)
            {
                throw new ArgumentNullException ("pGameLogic", "can not set a null GameLogic");
            }
            if (pResourceFile == null)
            {
                throw new ArgumentNullException ("pResourceFile", "can not set a null ResourceFile");
            }
            this.GameLogic = pGameLogic;
            this.Resources = pResourceFile;
            mLastActorID = Actor.INVALID_ACTOR_ID;
            Serializers = new SortedDictionary<string, IComponentSerializer>();
            // always register the CPosition, we are in space so we might need one :)
            AddComponentSerializer(new CPositionSerializer());
        }

        /// <summary>
        /// Allows us to place OpenGL and OpenAL related stuff to this method,
        /// because the ActorFactory is instantiated before the OpenGL and OpenAL devices
        /// were set up and want to provide most features from the time it is constructed.
        /// </summary>
        public virtual void Init()
        {
            this.Resources.Open();
        }

        #region create actors
        /// <param name="pName"></param>
        /// <param name="pActorID">If this is provided, it is used instead of a generated ID</param>
        public IActor CreateActor(string pName, int pActorID = Actor.INVALID_ACTOR_ID)
        {
            int vActorID = pActorID;
            if (vActorID == Actor.INVALID_ACTOR_ID)
            {
                vActorID = GetNextActorID();
            }
            // An explicit ID also moves the counter: after CreateActor("a", 50) the next generated
            // ID is 51. An explicit ID below earlier ones moves it back, so later generated IDs
            // can repeat.
            mLastActorID = vActorID;
            IActor vActor = GetNewActor();
            vActor.OnCreate(this.GameLogic, vActorID, pName);
            return vActor;
        }

        /// <summary>
        /// This loads an actor from a resource
        /// </summary>
        /// <param name="pResourceID"></param>
        /// <returns></returns>
        public IActor CreateActorFromXmlResource(string pResourceID)
        {
            using (IResource vSource = this.Resources.LoadResource(pResourceID))
            {
                // UTF-8 is used without byte-order-mark detection. Disposing the reader also
                // closes vSource.Data before the resource itself is disposed.
                using (StreamReader vReader = new StreamReader(vSource.Data, Encoding.UTF8, false))
                {
                    XElement vXmlResource = XElement.Load(vReader);
                    // The root element of a resource always gets a newly generated ID.
                    return CreateActorFromXml(vXmlResource, Actor.INVALID_ACTOR_ID);
                }
            }
        }

        /// <summary>
        /// Creates an actor that has serializable child-components from a given Xml-element.
        /// Each child-component that can be deserialized is attached to the actor.
        /// Each child-element that is named "Actor" is recursively deserialized and added
        /// to the actor as a child. This allows for quite complex nested actors with each
        /// actor having its components and childs in their defined order.
        /// </summary>
        /// <param name="pXmlElement"></param>
        /// <param name="pActorID"></param>
        /// <returns></returns>
        public IActor CreateActorFromXml(XElement pXmlElement, int pActorID = Actor.INVALID_ACTOR_ID)
        {
            if (pXmlElement == null)
            {
                throw new ArgumentNullException("pElement");
            }
            string vActorName = XElementHelper.GetAttributeValue("Name", pXmlElement, "Anonymous");
            IActor vActor = CreateActor(vActorName, pActorID);
            // (!) Load all available actor-components and add it to the actor
            foreach (XElement vChildElement in pXmlElement.Elements())
            {
                // Components are attached first, in document order, then Actor children, then
                // ActorRef children, however these elements are interleaved in the XML. Elements
                // matched by none of the three are ignored.
                if (HasSerializer(vChildElement.Name.LocalName))
                {
                    vActor.AddComponent(CreateComponentFromXml(vChildElement), false);
                }
            }
            // (!) Load all actor-refs and add them to this actor as childs,
            // this can be nested as deep as one wants (framerate-independent ;))
            foreach (XElement vChildElement in pXmlElement.Elements("Actor"))
            {
                // Nested actors always get freshly generated IDs; only the top-level element can
                // receive pActorID.
                vActor.AddChild(CreateActorFromXml(vChildElement));
            }
            // (!) Load all resource-refs and add them to this actor as childs
            // use with caution, circular references are NOT prevented!
            foreach (XElement vChildElement in pXmlElement.Elements("ActorRef"))
            {
                String vResourceID = XElementHelper.GetAttributeValue("ResourceID", vChildElement, null);
                // An ActorRef without a ResourceID is skipped silently. Each reference loads the
                // resource anew, so one resource used twice yields two separate subtrees with
                // different IDs.
                if (vResourceID != null)
                {
                    vActor.AddChild(CreateActorFromXmlResource(vResourceID));
                }
            }
            return vActor;
        }

        /// <summary>
        /// Creates a component that is serializable from given Xml-Element.
        /// </summary>
        /// <param name="pXmlElement"></param>
        /// <returns></returns>
        public IComponent CreateComponentFromXml(XElement pXmlElement)
        {
            if (pXmlElement == null)
            {
                throw new ArgumentNullException("pXmlElement");
            }
            // The lookup uses the local name only, so an XML namespace on the element does not
            // affect which serializer is chosen.
            string vComponentName = pXmlElement.Name.LocalName;
            IComponentSerializer vSerializer;
            Serializers.TryGetValue(vComponentName, out vSerializer);
            if (vSerializer != null)
            {
                // use the deserializer to create a new component-instance
                IComponent vComponent = vSerializer.FromXml(pXmlElement);
                // OnCreate is already called here, so callers attach the returned component
                // without calling it again.
                vComponent.OnCreate(this.GameLogic);
                return vComponent;
            }
            else
            {
                throw new GameException ("Could not create component " + vComponentName +
                                         ", there was no serializer registered");
            }
        }
        #endregion

        #region component-serializer
        /// <summary>
        /// Adds a new <see cref="IComponentSerializer"/> thus enabling
        /// serialization of Actors through containing Components.
        /// </summary>
        /// <param name="pSerializer"></param>
        /// <exception cref="ArgumentNullException">If pSerializer is null</exception>
        /// <exception cref="ArgumentException">If pSerializer.ComponentName is invalid</exception>
        /// <exception cref="ArgumentException">If ((overwrite == false) and (HasSerializer(pSerializer.ComponentName)))</exception>
        public void AddComponentSerializer(IComponentSerializer pSerializer, bool overwrite = true)
        {
            if (pSerializer == null)
            {
                throw new ArgumentNullException("pSerializer");
            }
            else if (pSerializer.ComponentName == null || pSerializer.ComponentName == "")
            {
                throw new ArgumentException ("A serializer must have a non empty component-name", "pSerializer");
            }
            else if ((!overwrite) && HasSerializer(pSerializer.ComponentName))
            {
                throw new ArgumentException ("The actor-factory contains a component-factory for type: " + pSerializer.ComponentName);
            }
            // With overwrite true, the default, a later serializer with the same name replaces the
            // earlier one, including the CPositionSerializer registered by the constructor.
            Serializers[pSerializer.ComponentName] = pSerializer;
        }

        /// <summary>
        /// Checks wether an <see cref="IComponentSerializer"/> exists with the given pComponentName
        /// </summary>
        /// <param name="pComponentName"></param>
        /// <returns></returns>
        public bool HasSerializer(string pComponentName)
        {
            return Serializers.ContainsKey(pComponentName);
        }
        #endregion

        /// <summary>
        /// Returns an ID that can be used to identify our instance of
        /// <see cref="IActor"/>.
        /// </summary>
        /// <returns></returns>
        public int GetNextActorID()
        {
            // Pre-increment from 0 makes the first generated ID 1, so INVALID_ACTOR_ID is not
            // handed out until the counter wraps. Int arithmetic is unchecked by default, so after
            // int.MaxValue the counter continues at int.MinValue.
            return ++mLastActorID;
        }

        protected virtual IActor GetNewActor()
        {
            // Can be overwritten by subclasses for eg.
            // returning IGraphicalActor instances too.
            return new Actor();
        }
    }
}
