/*
 * Provides a fixed orthographic camera for UI layers. The projection maps x from 0 to the width
 * and y from 0 to the height, with depth from -100 to 100, and the world transform is the
 * identity. Ray casting and each movement call throw InvalidOperationException.
 */
using ClosedCAVE.Graphic.Scene;
using ClosedCAVE.Helper.Math;
using System;

namespace ClosedCAVE.Graphic.UI
{
  public class UICamera : Camera
  {
    public UICamera(int pWidth, int pHeight)
    {
      ZNear = -100;
      ZFar = 100;
      // ZNear and ZFar are set first because Resize builds the projection from them.
      Resize(pWidth, pHeight);
      SetToWorldTransform(Matrix4F.Identity, Matrix4F.Identity);
    }

    public override void Resize(int pWidth, int pHeight)
    {
      FullWidth = pWidth;
      FullHeight = pHeight;
      Projection = MatrixFactory.CreateOrthographicProjection(0, FullWidth, 0, FullHeight, ZNear, ZFar);
    }

    public override PickRay CastRay(int pScreenX, int pScreenY, PickRay pRay = null)
    {
      throw new InvalidOperationException("A UICamera is not able to cast a PickRay");
    }

    public override void MoveTo(Vector3F pTarget)
    {
      throw new InvalidOperationException("Failed to move UICamera: A UICamera is not able to move");
    }

    public override void StopMovementAnimation()
    {
      throw new InvalidOperationException("Failed to stop UICamera movement: A UICamera is not able to move");
    }

    public override void MoveBy(Vector3F pDelta)
    {
      throw new InvalidOperationException("Failed to move UICamera: A UICamera is not able to move");
    }
  }
}
