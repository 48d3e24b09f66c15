using ClosedCAVE.Components;
using ClosedCAVE.Events;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Input;
using OpenTK.Graphics.OpenGL;
using System;
using System.Drawing;

namespace ClosedCAVE.Graphic.Scene
{
  /**
 * This layer contains a camera and all the nodes which are rendered in 3D. A SceneLayer
 * contains a RootNode, which allows us to achieve encapsulation and connect all other
 * nodes to each other. Rendering goes from the RootNode through its RenderPasses in order,
 * so all nodes are rendered in specific RenderPasses.
 */
  public class SceneLayer : ScreenLayer
  {
    private static readonly String TAG = Log.Tag(typeof(SceneLayer));

    // Mouse input properties
    private PickRay mCurrentMouseInputRay = null;
    private PickRay mLastMouseInputRay = null;
    
    #region Properties
    public IGraphics Graphics { get; protected set; }
    protected RootNode Root { get; set; }
    public Camera Camera { get; protected set; }
    #endregion
    #region Constructor
    public SceneLayer(int pWidth, int pHeight, Color pBackgroundColor, Camera pCamera)
      : base(pWidth, pHeight)
    {
      // ZOrder 1 decides where this layer is ordered among the screen layers.
      ZOrder = 1;

      Camera = pCamera;

      BackgroundColor = pBackgroundColor;

      Root = new RootNode();

    }
    #endregion
    #region Overridden Methods
    public override void Init()
    {
      base.Init();
      Graphics = View.Graphics;

      Root.Init(0);
      // The camera is a scene node and goes into its own render pass.
      Root.AddChildNode(Camera);

      // render components have sceneNodes, but are not directly connected to the scene.
      // We thus need to listen to events related to our RenderComponents, so we can properly add
      // our sceneNodes to the Scene.
      GameEngine.EventManager.RegisterEventListener(
          ComponentEvents.RENDER_COMPONENT_CREATED.EventType, OnRenderComponentCreatedDelegate);

      // Listeners are registered before Show, so render components created afterwards are caught.
      Show();
    }

    public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
    {
      Root.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);
    }

    public override void PreRender()
    {
      //Projection matrix (camera <--> clipping coordinates)
      //Used to scale clipping coordinates by the camera's zoom.
      base.PreRender();
      GL.MatrixMode(MatrixMode.Projection);
      Matrix4F cameraProjection = Camera.Projection;
      // Zoom scales only X and Y of the projection; depth is unchanged.
      cameraProjection.M11 *= Camera.Zoom;
      cameraProjection.M22 *= Camera.Zoom;
      // Passes a reference to M11, so Matrix4F's fields must be laid out in the order GL expects.
      GL.LoadMatrix(ref cameraProjection.M11);


      //Modelview matrix (world <--> camera coordinates)
      //What remains will transform objects from world coordinates into
      //camera coordinates.
      GL.MatrixMode(MatrixMode.Modelview);
      
      Matrix4F cameraTransform = Camera.GetFromWorldTransform();

      // Now every node will inherit the parent's transform and push it down the tree.
      // Pushed here and popped in PostRender; the two must stay paired.
      PushAndSetMatrix(ref cameraTransform);
    }

    public override void OnRender()
    {
      Root.PreRender(this);
      Root.RenderChildren(this);
      Root.PostRender(this);
    }

    public override void PostRender()
    {
      base.PostRender();
      PopMatrix();
    }
    #endregion

    // Processes mouse input on computer window.
    public ISceneNode ProcessMouseInput(MouseInputData pMouseInputData)
    {

      // window -> layer input coordinates
      int mouseX = ToScreenLayerX(pMouseInputData.WindowX);
      int mouseY = ToScreenLayerY(pMouseInputData.WindowY);

      // create a new mouse input
      mCurrentMouseInputRay = Camera.CastRay(mouseX, mouseY, mCurrentMouseInputRay);

      // pick the root node, will result in the currentMouseInputRay generating a list of intersections,
      // if intersections are found during the pick. The input is passed from root to childnodes.
      Root.Pick(this, mCurrentMouseInputRay);

      //get intersections from mouse input
      var currentIntersections = mCurrentMouseInputRay.Intersections;
      // Nearest first, so the closest node that accepts the input wins below.
      currentIntersections.SortByDistance();

      // deselect old intersections
      Intersections oldIntersections;
      if (mLastMouseInputRay != null)
      {
        oldIntersections = mLastMouseInputRay.Intersections;
        Intersection oldIntersection;
        for (int i = 0; i < oldIntersections.Count; i++)
        {
          oldIntersection = oldIntersections[i];
          // Nodes hit last time but not now get a null intersection, which tells them the pointer
          // has left.
          int index = currentIntersections.FindIndexOfSceneNode(oldIntersection.SceneNode);
          if (index < 0)  // not found in new
          {
            oldIntersection.SceneNode.ProcessMouseInput(null, pMouseInputData, mouseX, mouseY);
          }
        }
      }

      // 1 select first intersection that wants the input
      ISceneNode processedBy = null;
      Intersection intersection;
      // Stops at the first node that returns non-null; farther nodes are not asked.
      for (int i = 0; processedBy == null && i < currentIntersections.Count; i++)   // count in a forloop is evaluated before every increase, so keep this in mind!
      {
        intersection = currentIntersections[i];
        processedBy = intersection.SceneNode.ProcessMouseInput(intersection, pMouseInputData, mouseX, mouseY);
      }

      // 4 Switch last and current intersections list, to keep everything GC free.
      //   I know it feels pretty weird to do this, but it works.
      PickRay newCurrentMouseInputRay = mLastMouseInputRay;
      mLastMouseInputRay = mCurrentMouseInputRay;
      mCurrentMouseInputRay = newCurrentMouseInputRay;

      return processedBy;
    }

    // This is where we connect a RenderComponent to the internal sceneGraph.
    private void OnRenderComponentCreatedDelegate(Int32 pEventType, Object pEventData)
    {
      // Event data must be a RenderComponent; any other type throws InvalidCastException here.
      var renderComponent = (RenderComponent)pEventData;
      ISceneNode node = renderComponent.SceneNode;
      Root.AddChildNode(node);
      node.OnAdd(this);
    }
  }
}
