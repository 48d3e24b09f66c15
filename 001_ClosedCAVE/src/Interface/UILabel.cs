/*
 * Container label that draws an image or a plain colored rectangle and routes rendering and mouse
 * events to its children. Rendering pushes a GL translation to the label's corner, so children
 * draw in label-relative coordinates, and each UIElement child is translated again to its own
 * corner. Mouse handlers take positions in this label's coordinates, hit-test each child's
 * rectangle with inclusive edges, and pass the child a position relative to that child.
 * mElementsMouseOver records which children the mouse is over, so OnMouseMoved can send matching
 * enter and leave calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK.Graphics.OpenGL;
using System.Drawing;

namespace ClosedCAVE.Interface
{
    public class UILabel : ILabel
    {
        /// <summary>
        /// Children in draw and hit-test order.
        /// </summary>
        protected List<ILabel> mElements;
        /// <summary>
        /// Children the mouse is currently over, kept in step by OnMouseMoved, OnMouseEntered and
        /// OnMouseLeft.
        /// </summary>
        public List<ILabel> mElementsMouseOver;

        public Color mColor = Color.White;
        public string mImgPath;

        #region ILabel

        public int X { get; protected set; }

        public int Y { get; protected set; }

        public int Width { get; protected set; }

        public int Height { get; protected set; }

        public bool Enabled { get; protected set; }

        public bool Modular { get; protected set; }

        #endregion

        public UILabel(int pX, int pY, int pWidth, int pHeight, string pImgPath = "")
        {
            mElements = new List<ILabel>();
            
            // An empty path makes RenderLabel draw an untextured rectangle in mColor.
            mImgPath = pImgPath;
            
            X = pX;
            Y = pY;

            Width = pWidth;
            Height = pHeight;

            mElementsMouseOver = new List<ILabel>();
        }

        #region ILabel Implementation

        public void OnRender()
        {
            // The push/pop pair brackets the translation, so the caller's matrix is unchanged
            // afterwards.
            GL.PushMatrix();

            GL.Translate((float)X, (float)Y, 0);

            // The background draws before the children, so the children appear on top of it.
            RenderLabel();

            foreach (ILabel _Label in mElements)
            {
                // A UIElement draws at 0,0 of its own box and needs its offset applied here; a
                // UILabel child applies its own translation in its OnRender, as this method does.
                if( _Label is UIElement)
                {
                    GL.PushMatrix();

                    GL.Translate((float)_Label.X, (float)_Label.Y, 0);

                    _Label.OnRender();

                    GL.PopMatrix();
                }
                else
                {
                    _Label.OnRender();
                }
            }

            GL.PopMatrix();
        }

        public virtual void RenderLabel()
        {
            Graphics.DrawSprite(mImgPath, 0, 0, Width, Height, mColor);
        }

        public virtual void Enable()
        {
            Enabled = true;
            foreach(ILabel _Child in mElements)
            {
                _Child.Enable();
            }
        }

        public virtual void Disable()
        {
            Enabled = false;
            foreach (ILabel _Child in mElements)
            {
                _Child.Disable();
            }
        }

        public virtual void OnMouseMoved(float pX, float pY)
        {
            // Leavers are collected in a separate list because mElementsMouseOver cannot be
            // modified while it is being enumerated.
            List<ILabel> _MouseNotOverAnymore = new List<ILabel>();

            foreach (ILabel _Element in mElementsMouseOver)
            {
                // Leaving is the opposite of the inclusive test for entering below, so a point
                // exactly on an edge counts as inside for both.
                if (_Element.X > pX || _Element.X + _Element.Width < pX || _Element.Y > pY || _Element.Y + _Element.Height < pY)
                {
                    _Element.OnMouseLeft(pX - _Element.X, pY - _Element.Y);
                    _MouseNotOverAnymore.Add(_Element);
                }
            }

            foreach (ILabel _Element in mElements)
            {
                // Inclusive test: for a child at X 10 with width 20, pointer x from 10 through 30
                // counts as inside.
                if (_Element.X <= pX && _Element.X + _Element.Width >= pX)
                    if (_Element.Y <= pY && _Element.Y + _Element.Height >= pY)
                    {
                        // Moved is sent on every move inside the child, entered only on the first
                        // move after it was not tracked.
                        _Element.OnMouseMoved(pX - _Element.X, pY - _Element.Y);

                        // Already tracked, so its enter call was sent earlier.
                        if (mElementsMouseOver.Contains(_Element))
                        {
                            continue;
                        }

                        mElementsMouseOver.Add(_Element);
                        _Element.OnMouseEntered(pX - _Element.X, pY - _Element.Y);
                    }
            }


            // Elements in the leave list are outside, so none of them was entered again above.
            foreach(ILabel _Element in _MouseNotOverAnymore)
            {
                // Removal happens after the enter pass; a child in this list failed the inclusive
                // test, so the pass above did not touch it.
                mElementsMouseOver.Remove(_Element);
            }

        }

        /// <summary>
        /// Every child whose rectangle contains the point gets the press, so overlapping children
        /// all receive it.
        /// </summary>
        public virtual void OnMouseLeftPressed(float pX, float pY)
        {
            
            foreach (ILabel _Element in mElements)
            {
                if (_Element.X <= pX && _Element.X + _Element.Width >= pX)
                    if (_Element.Y <= pY && _Element.Y + _Element.Height >= pY)
                        _Element.OnMouseLeftPressed(pX - _Element.X, pY - _Element.Y);
            }
        }

        public virtual void OnMouseEntered(float pX, float pY)
        {
            
            foreach (ILabel _Element in mElements)
            {
                if (_Element.X <= pX && _Element.X + _Element.Width >= pX)
                    if (_Element.Y <= pY && _Element.Y + _Element.Height >= pY)
                    {
                        // Marks each child under the entry point as hovered so a later
                        // OnMouseMoved can send it a leave call.
                        mElementsMouseOver.Add(_Element);
                        _Element.OnMouseEntered(pX - _Element.X, pY - _Element.Y);
                    }
            }
        }

        public virtual void OnMouseLeft(float pX, float pY)
        {
            // Each hovered child gets the position as passed in, then the hover list is emptied.
            foreach (ILabel _Element in mElementsMouseOver)
            {
                _Element.OnMouseLeft(pX, pY);
            }
            mElementsMouseOver.Clear();
        }

        /// <summary>
        /// Empty hook that subclasses may override.
        /// </summary>
        public virtual void OnMouseLeftPressedSomewhereElse()
        {
        }

        #endregion

        public void AddElement(UIElement pElement)
        {
            // Only UIElement is accepted here, so children added this way always take the
            // translated branch in OnRender.
            mElements.Add(pElement);
        }


        /// <summary>
        /// Wheel events go to each child under the pointer, with the pointer made child-relative
        /// and the wheel values passed through unchanged.
        /// </summary>
        public virtual void OnMouseWheelChanged(float pX, float pY, float pWheelPrecise, float pWheelPreciseDelta)
        {
            foreach (ILabel _Element in mElements)
            {
                if (_Element.X <= pX && _Element.X + _Element.Width >= pX)
                    if (_Element.Y <= pY && _Element.Y + _Element.Height >= pY)
                        _Element.OnMouseWheelChanged(pX - _Element.X, pY - _Element.Y, pWheelPrecise, pWheelPreciseDelta);
            }
        }
    }
}
