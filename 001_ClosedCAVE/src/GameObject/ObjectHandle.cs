/*
 * Wraps a game object in a tree node that carries the shapes drawing it and a list of child
 * handles. Updates and rendering recurse depth-first from a handle through its children, and
 * rendering nests OpenGL matrix pushes so each child's position is an offset from its parent's.
 * Handles are found by ID in the subtree for appending or detaching.
 */
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClosedCAVE.GameObject
{
    public class ObjectHandle
    {
        private GameObject mGameObject;
        private List<Shape> mShapes;
        private List<ObjectHandle> mChildren;

        public bool Enabled { get; protected set; }

        public GameObject Object
        {
            get
            {
                return mGameObject;
            }
        }

        public int ID { get; protected set; }

        public ObjectHandle(GameObject pGameObject, Shape pShape, int pHandleId)
        {
            mChildren = new List<ObjectHandle>();
            mGameObject = pGameObject;
            mShapes = new List<Shape>();
            mShapes.Add(pShape);
            ID = pHandleId;
            // The object takes the handle ID only if it has none yet, so wrapping one object in
            // two handles keeps the first ID.
            mGameObject.SetObjectID(pHandleId);
        }

        public ObjectHandle(GameObject pGameObject, int pHandleId)
        {
            mChildren = new List<ObjectHandle>();
            mGameObject = pGameObject;
            mShapes = new List<Shape>();
            ID = pHandleId;
            mGameObject.SetObjectID(pHandleId);
        }

        public void AddShape(Shape pShape)
        {
            mShapes.Add(pShape);
        }

        public void AddChild(ObjectHandle pObject)
        {
            mChildren.Add(pObject);
        }

        /// <summary>
        /// Searches depth-first, testing each child and then its whole subtree before the next
        /// sibling, so the first match in that order gets the new child; this handle itself is
        /// never matched, and false means no descendant has pId.
        /// </summary>
        public bool AppendToChild(ObjectHandle pObject, int pId)
        {
            foreach (ObjectHandle handle in mChildren)
            {
                if (handle.ID == pId)
                {
                    handle.AddChild(pObject);

                    return true;
                }

                if (handle.AppendToChild(pObject, pId)) return true;
            }

            return false;
        }

        public void OnUpdate(int pDeltaTime)
        {
            // The object updates before its children, and no Enabled flag is checked on the way
            // down.
            mGameObject.OnUpdate(pDeltaTime);

            foreach(ObjectHandle handle in mChildren)
            {
                handle.OnUpdate(pDeltaTime);
            }
        }

        public void OnRender()
        {
            GL.PushMatrix();
            // The translation is added to the current matrix, so a child at (1,0,0) under a parent
            // at (2,0,0) is drawn at 3 on X; PopMatrix below restores the parent's matrix for the
            // next sibling.
            GL.Translate(mGameObject.Position.X, mGameObject.Position.Y, mGameObject.Position.Z);

            // Render Shapes first, so that child objects will be drawn on top of it
            foreach(Shape shape in mShapes)
            {
                shape.OnRender();
            }

            foreach(ObjectHandle handle in mChildren)
            {
                handle.OnRender();
            }

            GL.PopMatrix();
        }

        public void Enable() 
        {
            Enabled = true;
            // Only the wrapped object's components are enabled; child handles keep their own
            // state.
            Object.Enable();
        }

        public void Disable() 
        {
            Enabled = false;
            Object.Disable();
        }

        /// <summary>
        /// Returns the detached handle with its subtree, or null; a match deeper down is removed
        /// from its own parent's list by the recursive call, so only a direct child reaches the
        /// removal below.
        /// </summary>
        public ObjectHandle DropObjectHandle(int pObjectId) 
        {
            ObjectHandle removeMe = null;

            foreach (ObjectHandle objHandle in mChildren) 
            {
                if (objHandle.ID == pObjectId) 
                {
                    removeMe = objHandle;
                    break;
                }

                removeMe = objHandle.DropObjectHandle(pObjectId);

                if (removeMe != null) 
                    return removeMe;
            }

            if (removeMe != null)
                if (mChildren.Contains(removeMe))
                    mChildren.Remove(removeMe);
                
            return removeMe;
        }
    }
}
