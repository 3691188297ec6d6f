/*
 * Runs a touch-driven editor and viewer for 2D structural models drawn over a pannable, zoomable
 * screen grid. Each frame, Update first records whether the first touch is over UI.
 * OnObservedForIOS then acts on responseMode: it pans or pinch-zooms the grid, draws vertices and
 * members, drags or box-selects items, sets supports and loads, or opens result panels. LateUpdate
 * redraws the red guide marker from the focusState found that frame. Mode buttons call
 * setResponseMode, which for result views builds a TransitionInfo, runs its solver and creates the
 * MemberForces diagram. freshAllLines is the shared redraw after any change, and saveFile/loadFile
 * store the model as XML.
 */
using Database;
using InterfaceClass;
using System.Collections.Generic;
using System.Xml;
using Transition;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Vectrosity;
using AlgorithmUsingPostMethod;

/// <summary>
/// Scene-wide singleton, assigned in Awake and reached through gameManager, that owns the model
/// collections, the current selection, the interaction mode and the grid geometry used by every
/// coordinate conversion.
/// </summary>
public class GameManager : MonoBehaviour {

    //static and property
    public static GameManager gameManager;
    //other public variables
    public ResponseMode responseMode = ResponseMode.DrawStructure;

    /// <summary>
    /// Line textures and arrow caps. Awake copies three of them into SettingParas, Start registers
    /// the arrow cap, and the multi-select box switches the guide line between the generic and
    /// dashed textures.
    /// </summary>
    public Texture texture_genericLine;
    public Texture texture_dashedLine;
    public Texture2D texture_arrowStart;
    public Texture2D texture_arrowMiddle;

    /// <summary>
    /// The canvas supplies canvasTransform and UICamera. Labels and panels are parented under
    /// labelParent and containersParent.
    /// </summary>
    public Canvas canvas;
    public Transform labelParent;
    public Transform containersParent;

    /// <summary>
    /// Label prefab cloned and styled by addLabel.
    /// </summary>
    public GameObject label;
    /// <summary>
    /// Panel prefabs. Each one is instantiated by its matching add…Container method under
    /// containersParent and logs an analytics event.
    /// </summary>
    public GameObject singleVertexContainer;
    public GameObject singleMemberContainer;
    public GameObject multiContainer;
    public GameObject internalForceContainer;
    public GameObject dynamicsContainer;
    public GameObject influenceContainer;
    public GameObject geometricContainer1;
    public GameObject geometricContainer2;
    public GameObject sectionMethodContainer;
    public GameObject dispContainer;
    public GameObject forceMethodContainer;
    public GameObject dispMethodContainer;
    public GameObject MDMContainer;
    public GameObject motionEqContainer;

    /// <summary>
    /// Screen pixels per grid unit. Start sets it to Screen.height/10, and pinch zoom changes it,
    /// but only while it stays between SettingParas.minGridPixels and maxGridPixels.
    /// </summary>
    public int unitGridPixels;
    /// <summary>
    /// The current selection. helpLine highlights it, the delete dialogs list it, and the
    /// single-select drags and panels read element 0.
    /// </summary>
    public List<DrawVertex> processedVertices;
    public List<DrawMember> processedMembers;
    /// <summary>
    /// Receives a memento for every member drawn and for every support change, both before and
    /// after the change.
    /// </summary>
    public MementoTaker mementoTaker;

    /// <summary>
    /// Analysis input built from the model when a result view is entered. Its postMethod holds the
    /// solver results that later result buttons reuse.
    /// </summary>
    public TransitionInfo infos;

    /// <summary>
    /// Channel identifier passed to analytics at startup.
    /// </summary>
    public string channelName;

    //private variables
    private FocusMeetState focusState;
    /// <summary>
    /// OnObservedForIOS resets focusState to NoInput each frame, and a judgeFocusState method then
    /// sets it to what the touch hit. lastFocusState keeps what the first touch of a drawing stroke
    /// hit, so the release or a cancel knows whether lastVertex was created for that stroke.
    /// </summary>
    private FocusMeetState lastFocusState;

    /// <summary>
    /// The model containers are created in Awake. m_memberForces is the result diagram on screen,
    /// or null when there is none.
    /// </summary>
    private DrawMembers m_drawMembers;
    private DrawVertices m_drawVertices;
    private MemberForces m_memberForces;

    /// <summary>
    /// Start vertex of the member being drawn. It is either a new vertex placed on the grid or an
    /// existing vertex that was touched.
    /// </summary>
    private DrawVertex lastVertex;
    /// <summary>
    /// Screen coordinates of the grid line nearest the focus point and of the adjacent grid line on
    /// the focus point's side. findVertexForIOS searches between the two, and drawing snaps to the
    /// nearest one.
    /// </summary>
    private int nearstFocusX;
    private int nearstFocusY;
    private int nextFocusX;
    private int nextFocusY;

    /// <summary>
    /// Screen position of the vertex or midpoint last tested. The guide circle is drawn there when
    /// focus is on a vertex or a midpoint.
    /// </summary>
    private Vector2 endScreenPos;

    /// <summary>
    /// Only updated while a touch exists, so between touches it keeps its last value.
    /// </summary>
    private bool isHoverUI;
    /// <summary>
    /// Previous touch position, or the previous two-finger centre. Pan deltas are measured from it.
    /// </summary>
    private Vector2 lastInput;
    /// <summary>
    /// Drag anchors. In a member drag, [0] is the anchor grid point and [1], [2] are the member's
    /// original endpoint draw positions. In a box select, [0] is the first corner.
    /// </summary>
    private Vector2[] lastVectors;
    private DrawMember currentMember;
    /// <summary>
    /// Finger separation at the previous pinch frame. Only whether the separation shrank is used;
    /// the step size comes from the touch deltas.
    /// </summary>
    private float lastDist;
    private DrawVertex currentVertex;

    /// <summary>
    /// gridLine holds 404 points: 101 horizontal segments first, then 101 vertical ones. So points
    /// 0 and 201 carry the bottom and top y, and points 202 and 403 carry the left and right x.
    /// guideLine is the red focus marker. helpLine draws the selection highlight and the rubber
    /// band used while drawing.
    /// </summary>
    private VectorLine gridLine;
    private VectorLine guideLine;
    private HelpLine helpLine;

    public bool IsHoverUI
    {
        get { return isHoverUI; }
    }
    /// <summary>
    /// Screen x of the leftmost vertical grid line, the first point of the vertical block. The axis
    /// labels number this line as -50.
    /// </summary>
    public float startX
    {
        get { return gridLine.points2[202].x; }
    }
    /// <summary>
    /// Screen y of the lowest horizontal grid line, point 0. Together with startX it anchors every
    /// conversion between screen and draw coordinates.
    /// </summary>
    public float startY
    {
        get { return gridLine.points2[0].y; }
    }
    public DrawMembers drawMembers
    {
        get { return m_drawMembers; }
    }
    public DrawVertices drawVertices
    {
        get { return m_drawVertices; }
    }
    public MemberForces memberForces
    {
        get { return m_memberForces; }
        set { m_memberForces = value; }
    }
    public RectTransform canvasTransform
    {
        get { return canvas.transform as RectTransform; }
    }
    public Camera UICamera
    {
        get { return canvas.worldCamera; }
    }
    public SmallWindowCtrl smallWindowCtrl
    {
        get { return SmallWindowCtrl.smallWindowCtrl; }
    }
    public SideBtnsCtrl sideBtnCtrl
    {
        get { return SideBtnsCtrl.sideCtrl; }
    }

    /// <summary>
    /// Awake runs before any Start, so the singleton and the collections already exist when other
    /// components start. Player prefs are loaded before the textures are assigned so the
    /// assignments are not overwritten.
    /// </summary>
    private void Awake()
    {
        gameManager = this;
        SettingParas.loadPlayPrefs();
        SettingParas.genericTexture = texture_genericLine;
        SettingParas.dashedTexture = texture_dashedLine;
        SettingParas.arrowTexture = texture_arrowMiddle;
        m_drawMembers = new DrawMembers();
        m_drawVertices = new DrawVertices();
        processedVertices = new List<DrawVertex>();
        processedMembers = new List<DrawMember>();
        mementoTaker = new MementoTaker(this);
    }
    
    /// <summary>
    /// setGridPixels must run before makeGridLine, because the grid positions are computed from
    /// unitGridPixels.
    /// </summary>
    private void Start()
    {
        //For UMeng
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", channelName);

        // Marks the draw button as the last toggled image and DrawStructure as the last container
        // mode, matching the initial responseMode.
        ToggleBtnCtrl.lastImage = GameObject.Find("Canvas/PopContainer/DrawBtn").GetComponent<Image>();
        ContainerCtrl.lastResponseMode = ResponseMode.DrawStructure;

        setGridPixels();

        gridLine = new VectorLine("GridLine", new List<Vector2>(), null, 1.0f);
        // 404 = 2 points × (101 horizontal + 101 vertical lines), the exact count makeGridLine
        // writes.
        gridLine.Resize(404);
        gridLine.color = Color.gray;
        gridLine.drawDepth = 0;
        makeGridLine();

        // Depth 1 draws the guide above the grid, which uses depth 0.
        guideLine = new VectorLine("GuideLine", new List<Vector2>(100), texture_genericLine, 3.0f);
        guideLine.color = new Color(1.0f, 0, 0, 0.8f);
        guideLine.drawDepth = 1;

        // Style 0 label given to helpLine for its text.
        GameObject go = addLabel(0);
        helpLine = new HelpLine(go);
        // Registers the "arrow" end cap, built from the arrow textures, for lines that request it
        // by name.
        VectorLine.SetEndCap("arrow", EndCap.Front, 0f, texture_arrowMiddle, texture_arrowStart);
    }
    /// <summary>
    /// Draws the axis numbers in immediate-mode GUI, whose origin is top-left. X numbers run along
    /// the top, starting at the first vertical grid line with a non-negative screen x and
    /// increasing one per grid step to the right.
    /// </summary>
    private void OnGUI()
    {
        GUI.skin.label.normal.textColor = Color.gray;
        GUI.skin.label.alignment = TextAnchor.UpperCenter;
        int startCorXIndex = 0;
        // getScreenXCor returns that line's grid number and, through the ref argument, its screen
        // x.
        int startXCor = getScreenXCor(ref startCorXIndex);
        for (int i = startCorXIndex; i < Screen.width; i += unitGridPixels)
        {
            GUI.Label(new Rect(i, SettingParas.GUIHeight, 20f, 40f), string.Empty + startXCor++);
        }

        // The same variable is reused for y. getGUIYCor returns the number of the top visible
        // horizontal line and its GUI y. Labels then step down the left edge with decreasing
        // numbers, and the -3 lifts each label slightly.
        startXCor = getGUIYCor(ref startCorXIndex);
        for (int i = startCorXIndex - 3; i < Screen.height; i += unitGridPixels)
        {
            GUI.Label(new Rect(SettingParas.GUIWidth, i, 20f, 40f), string.Empty + startXCor--);
        }
    }
    /// <summary>
    /// The hover flag is refreshed before touch handling so OnObservedForIOS sees this frame's
    /// value.
    /// </summary>
    private void Update()
    {
        judgeIsHoverUI();
        OnObservedForIOS();
        // On Android, Unity reports the back key as Escape, so both open the quit confirmation.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            addQuitWindow();
        }
    }
    /// <summary>
    /// LateUpdate runs after every Update, so the guide reflects the focusState set this frame.
    /// </summary>
    void LateUpdate()
    {
        makeGuideLineForIOS();   
    }

    //functions
    private void setGridPixels()
    {
        // Ten grid rows fill the screen height. For example, 1080 px gives 108 px per unit, and
        // SettingParas derives touch, guide and sensitivity sizes from that value.
        unitGridPixels = Screen.height/10;
        SettingParas.initialUnitPixels = unitGridPixels;
        SettingParas.intializeGridPixels(unitGridPixels);
        SettingParas.setTouchPixels(unitGridPixels);
        SettingParas.setGuideLinePixels();
        SettingParas.setSensitivity();
        SettingParas.GUIHeight = 3;
        SettingParas.GUIWidth = 3;
    }
    private void makeGridLine()
    {
        // Builds 101 lines in each direction, spanning 50 units either side of the screen centre.
        // For a 1920×1080 screen with 108 px units, minX = 960 − 5400 = −4440 and maxX = 6360.
        int halfScreenX = Screen.width / 2;
        int halfScreenY = Screen.height / 2;
        int minX = halfScreenX - (unitGridPixels * 50);
        int maxX = halfScreenX + (unitGridPixels * 50);
        int minY = halfScreenY - (unitGridPixels * 50);
        int maxY = halfScreenY + (unitGridPixels * 50);

        int index = 0;

        // Horizontal lines fill indices 0–201 and vertical lines fill 202–403. startX, startY,
        // both isCorInRange overloads and getGUIYCor read fixed indices from this layout.
        for (int i = minY; i <= maxY; i += unitGridPixels)
        {
            gridLine.points2[index++] = new Vector2(minX, i);
            gridLine.points2[index++] = new Vector2(maxX, i);
        }
        for (int i = minX; i <= maxX; i += unitGridPixels)
        {
            gridLine.points2[index++] = new Vector2(i, minY);
            gridLine.points2[index++] = new Vector2(i, maxY);
        }
        gridLine.Draw();
    }

    //for UGUI
    private void judgeIsHoverUI()
    {
        // With no touch the flag is left unchanged, so a touch that ended over a panel still
        // counts as hovering until the next touch.
        if (Input.touchCount > 0)
        {
            isHoverUI = isPointerOverUI();
        }
    }
    private bool isPointerOverUI()
    {
        // Raycasts the first touch through every raycaster of the current EventSystem. Any hit
        // counts as over UI, whatever element it is.
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.GetTouch(0).position;
        List<RaycastResult> result = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, result);

        if (result.Count != 0)
        {
            return true;
        }
        return false;
    }
    public void addQuitWindow()
    {
        // If the small window is already open it is closed first, then reused as the quit prompt.
        // Button 1 quits and button 2 closes the window.
        if (smallWindowCtrl.transform.parent.gameObject.activeInHierarchy)
        {
            closeWindow();
        }
        smallWindowCtrl.setLabel(SmallWindowState.Reminder, "确定退出该应用吗？");
        smallWindowCtrl.btn1.onClick.AddListener(quitApplication);
        smallWindowCtrl.btn2.onClick.AddListener(closeWindow); ;
    }
    private void quitApplication()
    {
        Application.Quit();
    }
    private void closeWindow()
    {
        smallWindowCtrl.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Scales every grid point about focus by scale, then shifts it by translate: p' = focus + (p −
    /// focus)·scale + translate. For example, focus (500,300), scale 1.2, translate 0, p (600,300)
    /// gives (620,300). Points change only if the range check passes.
    /// </summary>
    public bool zoomGridPointsForIOS(Vector2 translate, Vector2 focus, float scale)
    {
        List<Vector2> gridPoints = gridLine.points2;
        int count = gridPoints.Count;
        //calculate the zoom's leftmost corordinate
        float startx = focus.x * (1.0f - scale) + translate.x;
        float starty = focus.y * (1.0f - scale) + translate.y;
        // The check sees the already-updated unitGridPixels, so this call enforces the zoom limits
        // and also that the transformed grid still covers the whole screen.
        bool isZoom = isCorInRange(scale, startx, starty);
        if (isZoom)
        {
            for (int i = 0; i < count; i++)
            {
                gridPoints[i] = new Vector2(gridPoints[i].x * scale + startx, gridPoints[i].y * scale + starty);
            }
        }

        return isZoom;
    }
    /// <summary>
    /// Pan-only version: moves every grid point by translate, but only while the grid keeps
    /// covering the screen. Returns whether anything moved.
    /// </summary>
    public bool zoomGridPointsForIOS(Vector2 translate)
    {
        List<Vector2> gridPoints = gridLine.points2;
        int count = gridPoints.Count;

        bool ischanged = isCorInRange(translate);
        if (ischanged)
        {
            for (int i = 0; i < count; i++)
            {
                gridPoints[i] = new Vector2(gridPoints[i].x + translate.x, gridPoints[i].y + translate.y);
            }
        }
        return ischanged;
    }

    /// <summary>
    /// Per-frame touch handler. Touches over UI only keep lastInput current. Two fingers pan and
    /// zoom and cancel any half-drawn member. One finger is handled by the branch for responseMode.
    /// focusState is reset first so a frame with no relevant touch clears the guide.
    /// </summary>
    private void OnObservedForIOS()
    {
        focusState = FocusMeetState.NoInput;

        // Keeping lastInput at the finger while it is over a panel stops the grid from jumping by
        // the whole distance travelled once the finger leaves the panel.
        if (isHoverUI)
        {
            if (Input.touchCount == 1)
            {
                lastInput = Input.GetTouch(0).position;
            }
            else if (Input.touchCount > 1)
            {
                Touch touch0 = Input.GetTouch(0);
                Touch touch1 = Input.GetTouch(1);
                lastInput = (touch0.position + touch1.position) / 2;
            }
            return;
        }

        // Two-finger gesture: pan follows the centre point and zoom follows the change in finger
        // separation.
        if (Input.touchCount > 1)
        {
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);

            Vector2 focus = (touch0.position + touch1.position) / 2;
            // A newly placed finger resets the centre, so the pan delta never spans two different
            // gestures.
            if (touch0.phase == TouchPhase.Began || touch1.phase == TouchPhase.Began)
            {
                lastInput = focus;
            }
            else if (touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved)
            {
                // Pan delta scaled by the translate sensitivity. The pinch step is the distance
                // between the two touch deltas, made negative when the fingers moved closer than
                // in the previous frame.
                Vector2 translate = (focus - lastInput) * SettingParas.translateSensitivity;
                lastInput = focus;

                float dist = 0;
                float currentDist = Vector2.Distance(touch0.position, touch1.position);
                if (currentDist < lastDist)
                {
                    dist -= Vector2.Distance(touch0.deltaPosition, touch1.deltaPosition);
                }
                else
                {
                    dist += Vector2.Distance(touch0.deltaPosition, touch1.deltaPosition);
                }
                lastDist = currentDist;

                // Example: unit 60 px, step +20, zoom sensitivity 0.5 gives 70 px and factor 70/60
                // ≈ 1.167. The int cast truncates, so steps too small to change the integer leave
                // factor at 1.
                int lastGridPixels = unitGridPixels;
                unitGridPixels = (int)(unitGridPixels + dist * SettingParas.zoomSensitivity);
                float factor = (float)unitGridPixels / lastGridPixels;

                // If the zoom would break the limits or uncover the screen edge, the old unit size
                // is restored and a pure pan is tried instead.
                bool isGridChanged = zoomGridPointsForIOS(translate, focus, factor);
                if (isGridChanged)
                {
                    gridLine.Draw();
                    SettingParas.setTouchPixels(unitGridPixels);
                    freshAllLines();
                }
                else
                {
                    unitGridPixels = lastGridPixels;
                    isGridChanged = zoomGridPointsForIOS(translate);
                    if (isGridChanged)
                    {
                        gridLine.Draw();
                        SettingParas.setTouchPixels(unitGridPixels);
                        freshAllLines();
                    }
                }
            }

            // A second finger cancels a member being drawn. A vertex created for the stroke (grid
            // or grid-near-member start) is removed. An existing vertex that was used as the start
            // is only forgotten.
            if (responseMode == ResponseMode.DrawStructureSecond)
            {
                if (lastVertex != null)
                {
                    if (lastFocusState == FocusMeetState.GridPoint ||
                        lastFocusState == FocusMeetState.MaxGridAndMember ||
                        lastFocusState == FocusMeetState.GridAndMember)
                    {
                        m_drawVertices.Remove(lastVertex);
                        lastVertex = null;
                    }
                    else
                    {
                        lastVertex = null;
                    }
                }
                helpLine.setHelpParasWhenDrawSecond(null);
                responseMode = ResponseMode.DrawStructure;
            }
            return;
        }

        // Single-touch handling per mode. Modes without a case ignore single touches.
        switch (responseMode)
        {
            case ResponseMode.NullSelect:
                // Empty selection mode: a one-finger drag pans the grid and shows the observe
                // cross.
                if (Input.touchCount == 1)
                {
                    focusState = FocusMeetState.ObseveCross;
                    Touch touch = Input.GetTouch(0);
                    if (touch.phase == TouchPhase.Began)
                    {
                        lastInput = touch.position;
                    }
                    else if (touch.phase == TouchPhase.Moved)
                    {
                        Vector2 newInput = touch.position;
                        Vector2 transVector = (newInput - lastInput) * SettingParas.translateSensitivity;
                        lastInput = newInput;

                        // A pan that would pull a grid edge onto the screen is dropped entirely,
                        // not clamped.
                        if (isCorInRange(transVector))
                        {
                            GeoTransform.translateObject(gridLine.points2, transVector);
                            gridLine.Draw();
                            freshAllLines();
                        }
                    }
                }
                break;
            case ResponseMode.Observe:
            case ResponseMode.ObserveDynamics:
            case ResponseMode.ObserveInfluence:
            case ResponseMode.ObserveGeometric:
            case ResponseMode.ObserveAI:
            case ResponseMode.ObserveMDM:
                // Observe modes behave the same way: one finger pans and shows the cross.
                if (Input.touchCount == 1)
                {
                    focusState = FocusMeetState.ObseveCross;
                    Touch touch = Input.GetTouch(0);
                    if (touch.phase == TouchPhase.Began)
                    {
                        lastInput = touch.position;
                    }
                    else if (touch.phase == TouchPhase.Moved)
                    {
                        Vector2 newInput = touch.position;
                        Vector2 transVector = (newInput - lastInput) * SettingParas.translateSensitivity;
                        lastInput = newInput;

                        if (isCorInRange(transVector))
                        {
                            GeoTransform.translateObject(gridLine.points2, transVector);
                            gridLine.Draw();
                            freshAllLines();
                        }
                    }
                }
                break;
            // Result diagram modes: the touch highlights a member it lies on, drags pan, and
            // lifting the finger over a member opens its internal-force panel.
            case ResponseMode.ObserveN:
            case ResponseMode.ObserveV:
            case ResponseMode.ObserveM:
            case ResponseMode.ObserveS:
            case ResponseMode.ObserveR:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    judgeFocusState3(touch.position);
                    if (touch.phase == TouchPhase.Began)
                    {
                        lastInput = touch.position;
                    }
                    else if (touch.phase == TouchPhase.Moved)
                    {
                        Vector2 newInput = touch.position;
                        Vector2 transVector = (newInput - lastInput) * SettingParas.translateSensitivity;
                        lastInput = newInput;

                        if (isCorInRange(transVector))
                        {
                            GeoTransform.translateObject(gridLine.points2, transVector);
                            gridLine.Draw();
                            freshAllLines();
                        }
                    }
                    else if (touch.phase == TouchPhase.Ended)
                    {
                        addInternalForceContainer();
                    }
                }
                break;
            // First stage of drawing a member: on touch-down, decide which vertex the member
            // starts from.
            case ResponseMode.DrawStructure:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    getNearstAndNextGridFocusForIOS(touch);
                    judgeFocusState1(touch.position);

                    if (touch.phase == TouchPhase.Began)
                    {
                        switch (focusState)
                        {
                            case FocusMeetState.GridPoint:
                                // Snaps the nearest grid line to whole draw coordinates, so new
                                // vertices always sit on grid intersections.
                                int tempScreenX = getNearstIntXDrawCor(nearstFocusX);
                                int tempScreenY = getNearstIntYDrawCor(nearstFocusY);
                                lastVertex = new DrawVertex(tempScreenX, tempScreenY);
                                lastVertex.label = addLabel(1);
                                // The add can be refused. The label created for the vertex is then
                                // destroyed and an alert is shown.
                                if (m_drawVertices.add(lastVertex))
                                {
                                    lastVertex.showLabel(startX, startY, unitGridPixels);
                                    helpLine.setHelpParasWhenDrawSecond(lastVertex);
                                }
                                else
                                {
                                    Destroy(lastVertex.label);
                                    smallWindowCtrl.setLabel(SmallWindowState.Alert, "最多生成26个点");
                                    responseMode = ResponseMode.DrawStructure;
                                }
                                break;
                            // Touching an existing vertex reuses it as the start without creating
                            // anything.
                            case FocusMeetState.MemberEnd:
                                lastVertex = currentVertex;
                                helpLine.setHelpParasWhenDrawSecond(lastVertex);
                                break;
                            case FocusMeetState.GridAndMember:
                                int tempScreenX1 = getNearstIntXDrawCor(nearstFocusX);
                                int tempScreenY1 = getNearstIntYDrawCor(nearstFocusY);
                                lastVertex = new DrawVertex(tempScreenX1, tempScreenY1);
                                lastVertex.label = addLabel(1);
                                if (m_drawVertices.add(lastVertex))
                                {
                                    lastVertex.showLabel(startX, startY, unitGridPixels);
                                    helpLine.setHelpParasWhenDrawSecond(lastVertex);
                                }
                                else
                                {
                                    //删除label
                                    Destroy(lastVertex.label);
                                    smallWindowCtrl.setLabel(SmallWindowState.Alert, "最多生成26个点");
                                    // When the vertex cannot be created next to a member,
                                    // MaxGridAndMember is recorded and the method returns before
                                    // the mode changes, so no second stage follows.
                                    lastFocusState = FocusMeetState.MaxGridAndMember;
                                    return;
                                }
                                break;
                        }
                        // Every other outcome enters the second stage. After a refused grid
                        // vertex, the next frame's containment check sends the mode back to
                        // DrawStructure.
                        responseMode = ResponseMode.DrawStructureSecond;
                        lastFocusState = focusState;
                    }
                }
                break;
            case ResponseMode.DrawStructureSecond:
                // Guards against a start vertex that never got added or that was removed
                // meanwhile. Returns to the first stage.
                if (!drawVertices.isContainsVertex(lastVertex))
                {
                    responseMode = ResponseMode.DrawStructure;
                    return;
                }

                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    judgeFocusState1(touch.position);
                    getNearstAndNextGridFocusForIOS(touch);

                    // While dragging, the rubber band follows the nearest grid intersection.
                    if (touch.phase == TouchPhase.Moved)
                    {
                        helpLine.DrawWhenDrawSecond(nearstFocusX, nearstFocusY, unitGridPixels);
                    }
                    else if (touch.phase == TouchPhase.Ended)
                    {
                        helpLine.setHelpParasWhenDrawSecond(null);

                        // The end point is the touched vertex's own coordinates when one was hit,
                        // otherwise the nearest grid intersection in draw coordinates.
                        float xCor = 0;
                        float yCor = 0;
                        if(focusState == FocusMeetState.MemberEnd)
                        {
                            xCor = currentVertex.x;
                            yCor = currentVertex.y;
                        }
                        else
                        {
                            xCor = getNearstIntXDrawCor(nearstFocusX);
                            yCor = getNearstIntYDrawCor(nearstFocusY);
                        }

                        // A release on the start point is a tap, not a member. A new grid vertex
                        // is discarded. An existing vertex is selected and its panel opened. A tap
                        // next to a member discards the temporary vertex and selects that member
                        // instead.
                        if(isEqualLastVertex(xCor,yCor))
                        {
                            switch(lastFocusState)
                            {
                                case FocusMeetState.GridPoint:
                                    m_drawVertices.Remove(lastVertex);
                                    break;
                                case FocusMeetState.MemberEnd:
                                    processedMembers.Clear();
                                    processedVertices.Clear();
                                    processedVertices.Add(lastVertex);
                                    responseMode = ResponseMode.DrawStructure;

                                    addSingleVertexContainer();
                                    helpLine.setHelpParasWhenSelected();
                                    helpLine.DrawWhenSelected(processedVertices, processedMembers, unitGridPixels);
                                    break;
                                case FocusMeetState.GridAndMember:
                                case FocusMeetState.MaxGridAndMember:
                                    m_drawVertices.Remove(lastVertex);
                                    processedVertices.Clear();
                                    processedMembers.Clear();
                                    processedMembers.Add(currentMember);
                                    responseMode = ResponseMode.DrawStructure;

                                    addSingleMemberContainer();
                                    helpLine.setHelpParasWhenSelected();
                                    helpLine.DrawWhenSelected(processedVertices, processedMembers, unitGridPixels);
                                    break;
                            }
                            return;
                        }
                        // Reached only when the stroke is still in MaxGridAndMember. The alert
                        // repeats and the stroke ends without a member.
                        if (lastFocusState == FocusMeetState.MaxGridAndMember)
                        {
                            smallWindowCtrl.setLabel(SmallWindowState.Alert, "最多生成26个点"); 
                            responseMode = ResponseMode.DrawStructure;
                            return;
                        }

                        // Creates the end vertex if needed and then the member joining it to
                        // lastVertex. On any refusal, a start vertex that was created for this
                        // stroke on an empty grid point is removed again, so no orphan vertex is
                        // left.
                        switch (focusState)
                        {
                            case FocusMeetState.GridPoint:
                                DrawVertex tempVertex = new DrawVertex((float)xCor, (float)yCor);
                                tempVertex.label = addLabel(1);
                                if (m_drawVertices.add(tempVertex))
                                {
                                    DrawMember tempMember = new DrawMember(lastVertex, tempVertex);
                                    tempMember.label = addLabel(2);
                                    if (drawMembers.add(tempMember))
                                    {
                                        // Only a member that was actually added is recorded for
                                        // undo, and only then is the scene refreshed.
                                        mementoTaker.addMemento(tempMember, MementoType.AddMember);
                                        freshAllLines();
                                    }
                                    else
                                    {
                                        //delete tempMember and its label
                                        Destroy(tempMember.label.gameObject);
                                        smallWindowCtrl.setLabel(SmallWindowState.Alert, "最多生成50根杆件");
                                        if (lastFocusState == FocusMeetState.GridPoint)
                                        {
                                            m_drawVertices.Remove(lastVertex);
                                        }
                                    }
                                }
                                else
                                {
                                    smallWindowCtrl.setLabel(SmallWindowState.Alert, "最多生成26个点");
                                    if (lastFocusState == FocusMeetState.GridPoint)
                                    {
                                        m_drawVertices.Remove(lastVertex);
                                    }
                                }
                                break;
                            // Ending on an existing vertex needs no new vertex; only the member is
                            // created.
                            case FocusMeetState.MemberEnd:
                                DrawMember tempMember1 = new DrawMember(lastVertex, currentVertex);
                                tempMember1.label = addLabel(2);
                                if (drawMembers.add(tempMember1))
                                {
                                    mementoTaker.addMemento(tempMember1, MementoType.AddMember);
                                    freshAllLines();
                                }
                                else
                                {
                                    Destroy(tempMember1.label.gameObject);
                                    smallWindowCtrl.setLabel(SmallWindowState.Alert, "最多生成50根杆件");
                                }
                                break;
                            case FocusMeetState.GridAndMember:
                                DrawVertex tempVertex1 = new DrawVertex((float)xCor, (float)yCor);
                                tempVertex1.label = addLabel(1);
                                if (m_drawVertices.add(tempVertex1))
                                {
                                    DrawMember tempMember2 = new DrawMember(lastVertex, tempVertex1);
                                    tempMember2.label = addLabel(2);
                                    if (drawMembers.add(tempMember2))
                                    {
                                        mementoTaker.addMemento(tempMember2, MementoType.AddMember);
                                        freshAllLines();
                                    }
                                    else
                                    {
                                        Destroy(tempMember2.label.gameObject);
                                        smallWindowCtrl.setLabel(SmallWindowState.Alert, "最多生成50根杆件");
                                        if (lastFocusState == FocusMeetState.GridPoint)
                                        {
                                            m_drawVertices.Remove(lastVertex);
                                        }
                                    }
                                }
                                else
                                {
                                    smallWindowCtrl.setLabel(SmallWindowState.Alert, "最多生成26个点");
                                    if (lastFocusState == FocusMeetState.GridPoint)
                                    {
                                        m_drawVertices.Remove(lastVertex);
                                    }
                                }
                                break;
                        }
                        // Whatever happened, the release ends the stroke and returns to the first
                        // stage.
                        responseMode = ResponseMode.DrawStructure;
                    }
                }
                break;
            case ResponseMode.SingleSelect:
                // Touches over UI leave the selection alone in this mode.
                if (isHoverUI)
                {
                    return;
                }

                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    getNearstAndNextGridFocusForIOS(touch);
                    judgeFocusState1(touch.position);

                    if (touch.phase == TouchPhase.Began)
                    {
                        // Touch-down on a vertex selects it alone and starts a vertex drag. Its
                        // grid point is stored in lastInput.
                        if (focusState == FocusMeetState.MemberEnd)
                        {
                            lastInput = new Vector2(nearstFocusX, nearstFocusY);
                            responseMode = ResponseMode.SingleSelectVertex;
                            processedVertices.Clear();
                            processedVertices.Add(currentVertex);
                            processedMembers.Clear();
                        }
                        else if (focusState == FocusMeetState.GridAndMember)
                        {
                            processedMembers.Clear();
                            processedMembers.Add(currentMember);
                            processedVertices.Clear();
                            lastVectors = new Vector2[3];
                            lastVectors[0] = new Vector2(nearstFocusX, nearstFocusY);
                            lastVectors[1] = currentMember.startVertex.drawPos;
                            lastVectors[2] = currentMember.endVertex.drawPos;
                            responseMode = ResponseMode.SingleSelectMember;
                        }
                        else if (processedVertices.Count > 0)
                        {
                            responseMode = ResponseMode.SingleSelectVertex;
                        }
                        else if (processedMembers.Count > 0)
                        {
                            responseMode = ResponseMode.SingleSelectMember;
                            // A placeholder vertex holding the touched grid point's screen
                            // coordinates.
                            lastVertex = new DrawVertex();
                            lastVertex.screenX = nearstFocusX;
                            lastVertex.screenY = nearstFocusY;
                        }
                        freshAllLines();
                    }
                }
                break;
            case ResponseMode.SingleSelectVertex:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    getNearstAndNextGridFocusForIOS(touch);
                    judgeFocusState1(touch.position);

                    // The dragged vertex follows the nearest grid intersection every frame and its
                    // label is repositioned. On release, a different vertex found at the same
                    // place is merged into it.
                    DrawVertex chosenVertex = processedVertices[0];
                    int tempScreenX = getNearstIntXDrawCor(nearstFocusX);
                    int tempScreenY = getNearstIntYDrawCor(nearstFocusY);
                    chosenVertex.x = tempScreenX;
                    chosenVertex.y = tempScreenY;
                    DrawVertices.setLbPoses(chosenVertex);

                    freshAllLines();
                    if (touch.phase == TouchPhase.Ended)
                    {
                        DrawVertex retainedVertex = m_drawVertices.findVertex(processedVertices[0]);
                        if (retainedVertex != null)
                        {
                            // Called with the dragged vertex as the one to keep, so the vertex it
                            // landed on is removed and its members move over.
                            mergeTwoVertices(processedVertices[0], retainedVertex);
                            freshAllLines();
                        }
                        responseMode = ResponseMode.SingleSelect;
                        SideBtnsCtrl.sideCtrl.setSideBtnImageWhenSelected();
                    }
                }
                break;
            case ResponseMode.SingleSelectMember:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    getNearstAndNextGridFocusForIOS(touch);
                    judgeFocusState1(touch.position);

                    // Offset from the anchor in grid units. Example: anchor 300 px, current 420
                    // px, unit 60 px gives 2 units. Both endpoints are moved from their original
                    // positions, not from the previous frame's.
                    Vector2 currentVector = new Vector2(nearstFocusX, nearstFocusY);
                    Vector2 transVector = (currentVector - lastVectors[0]) / unitGridPixels;

                    processedMembers[0].changeTwoCors(transVector, lastVectors[1], lastVectors[2]);
                    
                    freshAllLines();
                    if (touch.phase == TouchPhase.Ended)
                    {
                        responseMode = ResponseMode.SingleSelect;
                        freshAllLines();
                        SideBtnsCtrl.sideCtrl.setSideBtnImageWhenSelected();
                    }
                }
                break;
            // Box add: touch-down swaps the guide for a blue dashed five-point rectangle, the drag
            // reshapes it, and release restores the red guide and adds the boxed items.
            case ResponseMode.MultiSelectPlus:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);

                    if (touch.phase == TouchPhase.Began)
                    {
                        VectorLine.Destroy(ref guideLine);
                        guideLine = new VectorLine("GuideLine_Dashed", new List<Vector2>(), texture_dashedLine, 10f, LineType.Continuous);
                        guideLine.Resize(5);
                        guideLine.color = Color.blue;
                        guideLine.textureScale = 8f;
                        guideLine.drawDepth = 1;
                        lastVectors = new Vector2[1];
                        lastVectors[0] = touch.position;
                    }

                    if (touch.phase == TouchPhase.Moved)
                    {
                        guideLine.MakeRect(lastVectors[0], touch.position);
                        // The offset decreases with time and wraps into one texture repeat, so the
                        // dashes appear to crawl around the box.
                        guideLine.textureOffset = -Time.time * 5.0f % 1.0f;
                        guideLine.Draw();
                    }

                    // The guide is rebuilt at 100 points because the focus-marker code clears and
                    // fills it up to index 99.
                    if (touch.phase == TouchPhase.Ended)
                    {
                        //set up the guideline
                        VectorLine.Destroy(ref guideLine);
                        guideLine = new VectorLine("GuideLine", new List<Vector2>(), texture_genericLine, 10f);
                        guideLine.Resize(100);
                        guideLine.color = new Color(1.0f, 0, 0, 0.8f);
                        guideLine.drawDepth = 1;

                        //add Multi Vertices And Members
                        guideLine.color = new Color(1.0f, 0, 0, 0.8f);
                        guideLine.Draw();
                        // The return value only says whether anything was added; the side buttons
                        // and the scene refresh either way.
                        if (addMultiSelectedMembersAndVertices(lastVectors[0], touch.position))
                        {

                        }
                        SideBtnsCtrl.sideCtrl.setSideBtnImageWhenSelected();
                        //refresh the lines
                        freshAllLines();
                    }
                }
                break;
            // Box remove: same gesture as box add, but the boxed items are taken out of the
            // selection.
            case ResponseMode.MultiSelectMinus:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);

                    if (touch.phase == TouchPhase.Began)
                    {
                        VectorLine.Destroy(ref guideLine);
                        guideLine = new VectorLine("GuideLine_Dashed", new List<Vector2>(), texture_dashedLine, 10f, LineType.Continuous);
                        guideLine.Resize(5);
                        guideLine.color = Color.blue;
                        guideLine.textureScale = 8f;
                        guideLine.drawDepth = 1;

                        lastVectors = new Vector2[1];
                        lastVectors[0] = touch.position;
                    }

                    if (touch.phase == TouchPhase.Moved)
                    {
                        guideLine.MakeRect(lastVectors[0], touch.position);
                        guideLine.textureOffset = -Time.time * 5.0f % 1.0f;
                        guideLine.Draw();
                    }

                    if (touch.phase == TouchPhase.Ended)
                    {
                        //set up the guideline
                        VectorLine.Destroy(ref guideLine);
                        guideLine = new VectorLine("GuideLine", new List<Vector2>(), texture_genericLine, 10f);
                        guideLine.Resize(100);
                        guideLine.color = new Color(1.0f, 0, 0, 0.8f);
                        guideLine.drawDepth = 1;

                        guideLine.color = new Color(1.0f, 0, 0, 0.8f);
                        guideLine.Draw();
                        if (subtractMultiSelectedMembersAndVertices(lastVectors[0], touch.position))
                        {

                        }
                        SideBtnsCtrl.sideCtrl.setSideBtnImageWhenSelected();
                        //refresh the lines
                        freshAllLines();
                    }
                }
                break;
            // Support modes: lifting the finger over a vertex gives it this mode's support type.
            // Assigning the type it already has only shows an alert.
            case ResponseMode.AddSupport1:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    //Find the current end of the member
                    getNearstAndNextGridFocusForIOS(touch);
                    judgeFocusState1(touch.position);

                    if (touch.phase == TouchPhase.Ended)
                    {
                        if (focusState == FocusMeetState.MemberEnd)
                        {
                            if (currentVertex.supportType != SupportType.HingedSupport)
                            {
                                // The vertex is handed to the memento taker both before and after
                                // the change, so the state on each side of the edit is recorded.
                                mementoTaker.addMemento(currentVertex, MementoType.ModifyVertex);
                                currentVertex.setSupportType(SupportType.HingedSupport);
                                mementoTaker.addMemento(currentVertex, MementoType.ModifyVertex);
                                freshAllLines();
                            }
                            else
                            {
                                smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n支座已经是所赋值");
                            }
                        }
                    }
                }
                break;
            case ResponseMode.AddSupport2:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    //Find the current end of the member
                    getNearstAndNextGridFocusForIOS(touch);
                    judgeFocusState1(touch.position);

                    if (touch.phase == TouchPhase.Ended)
                    {
                        if (focusState == FocusMeetState.MemberEnd && focusState == FocusMeetState.MemberEnd)
                        {
                            if (currentVertex.supportType != SupportType.ClampedSupport)
                            {
                                mementoTaker.addMemento(currentVertex, MementoType.ModifyVertex);
                                currentVertex.setSupportType(SupportType.ClampedSupport);
                                mementoTaker.addMemento(currentVertex, MementoType.ModifyVertex);
                                freshAllLines();
                            }
                            else
                            {
                                smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n支座已经是所赋值");
                            }
                        }
                    }
                }
                break;
            case ResponseMode.AddSupport3:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    //Find the current end of the member
                    getNearstAndNextGridFocusForIOS(touch);
                    judgeFocusState1(touch.position);

                    if (touch.phase == TouchPhase.Ended)
                    {
                        if (focusState == FocusMeetState.MemberEnd && focusState == FocusMeetState.MemberEnd)
                        {
                            if (currentVertex.supportType != SupportType.SlidingXSupport)
                            {
                                mementoTaker.addMemento(currentVertex, MementoType.ModifyVertex);
                                currentVertex.setSupportType(SupportType.SlidingXSupport);
                                mementoTaker.addMemento(currentVertex, MementoType.ModifyVertex);
                                freshAllLines();
                            }
                            else
                            {
                                smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n支座已经是所赋值");
                            }
                        }
                    }
                }
                break;
            case ResponseMode.AddSupport4:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    //Find the current end of the member
                    getNearstAndNextGridFocusForIOS(touch);
                    judgeFocusState1(touch.position);

                    if (touch.phase == TouchPhase.Ended)
                    {
                        if (focusState == FocusMeetState.MemberEnd && focusState == FocusMeetState.MemberEnd)
                        {
                            if (currentVertex.supportType != SupportType.SlidingYSupport)
                            {
                                mementoTaker.addMemento(currentVertex, MementoType.ModifyVertex);
                                currentVertex.setSupportType(SupportType.SlidingYSupport);
                                mementoTaker.addMemento(currentVertex, MementoType.ModifyVertex);
                                freshAllLines();
                            }
                            else
                            {
                                smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n支座已经是所赋值");
                            }
                        }
                    }
                }
                break;
            case ResponseMode.AddSupport5:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    //Find the current end of the member
                    getNearstAndNextGridFocusForIOS(touch);
                    judgeFocusState1(touch.position);

                    if (touch.phase == TouchPhase.Ended)
                    {
                        if (focusState == FocusMeetState.MemberEnd && focusState == FocusMeetState.MemberEnd)
                        {
                            if (currentVertex.supportType != SupportType.MovableHingedXSupport)
                            {
                                mementoTaker.addMemento(currentVertex, MementoType.ModifyVertex);
                                currentVertex.setSupportType(SupportType.MovableHingedXSupport);
                                mementoTaker.addMemento(currentVertex, MementoType.ModifyVertex);
                                freshAllLines();
                            }
                            else
                            {
                                smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n支座已经是所赋值");
                            }
                        }
                    }
                }
                break;
            case ResponseMode.AddSupport6:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    //Find the current end of the member
                    getNearstAndNextGridFocusForIOS(touch);
                    judgeFocusState1(touch.position);

                    if (touch.phase == TouchPhase.Ended)
                    {
                        if (focusState == FocusMeetState.MemberEnd && focusState == FocusMeetState.MemberEnd)
                        {
                            if (currentVertex.supportType != SupportType.MovableHingedYSupport)
                            {
                                mementoTaker.addMemento(currentVertex, MementoType.ModifyVertex);
                                currentVertex.setSupportType(SupportType.MovableHingedYSupport);
                                mementoTaker.addMemento(currentVertex, MementoType.ModifyVertex);
                                freshAllLines();
                            }
                            else
                            {
                                smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n支座已经是所赋值");
                            }
                        }
                    }
                }
                break;
            // Concentrated force. judgeFocusState2 tests member midpoints first, so a release near
            // a midpoint loads the member and a release on a vertex loads the vertex.
            case ResponseMode.AddLoad1:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    getNearstAndNextGridFocusForIOS(touch);
                    judgeFocusState2(touch.position);
                    lastInput = touch.position;
                    if (touch.phase == TouchPhase.Ended)
                    {
                        if (focusState == FocusMeetState.MemberEnd)
                        {
                            processedMembers.Clear();
                            processedVertices.Clear();
                            processedVertices.Add(currentVertex);
                            helpLine.DrawWhenSelected(processedVertices, processedMembers, unitGridPixels);

                            GameObject container = addSingleVertexContainer();
                            SingleVertexContainerCtrl svCtrl = container.GetComponent<SingleVertexContainerCtrl>();
                            svCtrl.isAddMode = true;
                            svCtrl.currentType = VertexLoadType.ConcForce;
                            // Opens the panel in add mode with the load type preset, and switches
                            // it from the first tab to the third.
                            svCtrl.transform.Find("Tabs/Tab1").GetComponent<Toggle>().isOn = false;
                            svCtrl.transform.Find("Tabs/Tab3").GetComponent<Toggle>().isOn = true;
                        }
                        else if (focusState == FocusMeetState.MemberMidPoint)
                        {
                            processedVertices.Clear();
                            processedMembers.Clear();
                            processedMembers.Add(currentMember);
                            helpLine.DrawWhenSelected(processedVertices, processedMembers, unitGridPixels);
                            GameObject container = addSingleMemberContainer();
                            SingleMemberContainerCtrl tmCtrl = container.GetComponent<SingleMemberContainerCtrl>();
                            tmCtrl.isAddMode = true;
                            tmCtrl.currentType = MemberLoadType.ConcForce;
                            tmCtrl.transform.Find("Tabs/Tab1").GetComponent<Toggle>().isOn = false;
                            tmCtrl.transform.Find("Tabs/Tab3").GetComponent<Toggle>().isOn = true;
                        }
                    }
                }
                break;
            // Uniform load applies only to members, so focus uses judgeFocusState1 and acts on
            // GridAndMember.
            case ResponseMode.AddLoad2:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    getNearstAndNextGridFocusForIOS(touch);
                    judgeFocusState1(touch.position);
                    lastInput = touch.position;
                    if (touch.phase == TouchPhase.Ended)
                    {
                        if (focusState == FocusMeetState.GridAndMember)
                        {
                            processedMembers.Clear();
                            processedMembers.Add(currentMember);
                            helpLine.DrawWhenSelected(processedVertices, processedMembers, unitGridPixels);
                            GameObject container = addSingleMemberContainer();
                            SingleMemberContainerCtrl tmCtrl = container.GetComponent<SingleMemberContainerCtrl>();
                            tmCtrl.isAddMode = true;
                            tmCtrl.currentType = MemberLoadType.UniformLoad;
                            tmCtrl.transform.Find("Tabs/Tab1").GetComponent<Toggle>().isOn = false;
                            tmCtrl.transform.Find("Tabs/Tab3").GetComponent<Toggle>().isOn = true;
                        }
                    }
                }
                break;
            // Concentrated moment, on a vertex or a member midpoint. A vertex is refused when
            // isAbleToAddMoment says no.
            case ResponseMode.AddLoad3:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    getNearstAndNextGridFocusForIOS(touch);
                    judgeFocusState2(touch.position);
                    lastInput = touch.position;
                    if (touch.phase == TouchPhase.Ended)
                    {
                        if (focusState == FocusMeetState.MemberEnd)
                        {
                            if (!currentVertex.isAbleToAddMoment())
                            {
                                smallWindowCtrl.setLabel(SmallWindowState.Alert, "该点不能添加集中弯矩");
                                return;
                            }
                            processedMembers.Clear();
                            processedVertices.Clear();
                            processedVertices.Add(currentVertex);
                            GameObject container = addSingleVertexContainer();
                            helpLine.DrawWhenSelected(processedVertices, processedMembers, unitGridPixels);
                            SingleVertexContainerCtrl svCtrl = container.GetComponent<SingleVertexContainerCtrl>();
                            svCtrl.isAddMode = true;
                            svCtrl.currentType = VertexLoadType.ConcMoment;
                            svCtrl.transform.Find("Tabs/Tab1").GetComponent<Toggle>().isOn = false;
                            svCtrl.transform.Find("Tabs/Tab3").GetComponent<Toggle>().isOn = true;
                        }
                        else if (focusState == FocusMeetState.MemberMidPoint)
                        {
                            processedMembers.Clear();
                            processedMembers.Add(currentMember);
                            helpLine.DrawWhenSelected(processedVertices, processedMembers, unitGridPixels);
                            GameObject container = addSingleMemberContainer();
                            SingleMemberContainerCtrl tmCtrl = container.GetComponent<SingleMemberContainerCtrl>();
                            tmCtrl.isAddMode = true;
                            tmCtrl.currentType = MemberLoadType.ConcMoment;
                            tmCtrl.transform.Find("Tabs/Tab1").GetComponent<Toggle>().isOn = false;
                            tmCtrl.transform.Find("Tabs/Tab3").GetComponent<Toggle>().isOn = true;
                        }
                    }
                }
                break;
            // Temperature load, on members only, chosen as in the uniform-load mode.
            case ResponseMode.AddLoad4:
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    getNearstAndNextGridFocusForIOS(touch);
                    judgeFocusState1(touch.position);
                    lastInput = touch.position;
                    if (touch.phase == TouchPhase.Ended)
                    {
                        if (focusState == FocusMeetState.GridAndMember)
                        {
                            processedMembers.Clear();
                            processedMembers.Add(currentMember);
                            GameObject container = addSingleMemberContainer();
                            SingleMemberContainerCtrl tmCtrl = container.GetComponent<SingleMemberContainerCtrl>();
                            tmCtrl.isAddMode = true;
                            tmCtrl.currentType = MemberLoadType.Temperature;
                            tmCtrl.transform.Find("Tabs/Tab1").GetComponent<Toggle>().isOn = false;
                            tmCtrl.transform.Find("Tabs/Tab3").GetComponent<Toggle>().isOn = true;
                        }
                    }
                }
                break;
        }

    }

    /// <summary>
    /// Moves the touch point by guidePivotPixels up, up-left or up-right, according to the anchor
    /// setting, before snapping. The grid point then sits away from under the finger.
    /// </summary>
    public void getNearstAndNextGridFocusForIOS(Touch touch)
    {
        Vector2 currentPosition = touch.position;
        switch (SettingParas.guideAnchorPivot)
        {
            case GuideAnchorPivot.Center:
                break;
            case GuideAnchorPivot.Upper:
                currentPosition += new Vector2(0, SettingParas.guidePivotPixels);
                break;
            case GuideAnchorPivot.UpperLeft:
                currentPosition += new Vector2(-SettingParas.guidePivotPixels, SettingParas.guidePivotPixels);
                break;
            case GuideAnchorPivot.UpperRight:
                currentPosition += new Vector2(SettingParas.guidePivotPixels, SettingParas.guidePivotPixels);
                break;
        }
        setNearstAndNextScreenCorForIOS(currentPosition);
    }
    /// <summary>
    /// Converts to draw units, rounds to the nearest whole unit, and picks as "next" the neighbour
    /// on the point's side. Example: draw x 3.3 gives nearest 3 and next 4; draw x 2.7 gives
    /// nearest 3 and next 2.
    /// </summary>
    private void setNearstAndNextScreenCorForIOS(Vector2 screenPoint)
    {
        Vector2 drawPos = GeoTransform.ScreenToDrawPoint(screenPoint, unitGridPixels, startX, startY);
        //剧中的点(指的是，最接近这个点的，等分点)，或者说是最近左边(最后)的等分点
        int middlePointX = getNearstInt(drawPos.x);
        nearstFocusX = GeoTransform.DrawToScreenPointX(middlePointX, unitGridPixels, startX);
        if(drawPos.x - middlePointX >= 0)
            nextFocusX = GeoTransform.DrawToScreenPointX(middlePointX + 1, unitGridPixels, startX);
        else
            nextFocusX = GeoTransform.DrawToScreenPointX(middlePointX - 1, unitGridPixels, startX);
        int middlePointY = getNearstInt(drawPos.y);
        nearstFocusY = GeoTransform.DrawToScreenPointY(middlePointY, unitGridPixels, startY);
        if (drawPos.y - middlePointY >= 0)
            nextFocusY = GeoTransform.DrawToScreenPointY(middlePointY + 1, unitGridPixels, startY);
        else
            nextFocusY = GeoTransform.DrawToScreenPointY(middlePointY - 1, unitGridPixels, startY);

    }

    /// <summary>
    /// Classifies a touch for drawing and editing. A nearby vertex gives MemberEnd, unless the
    /// touch is also on a member line and that member's midpoint is closer, which gives
    /// GridAndMember. A member line without a vertex also gives GridAndMember. Anything else gives
    /// GridPoint.
    /// </summary>
    public void judgeFocusState1(Vector2 touchPosition)
    {
        currentVertex = findVertexForIOS();
        if(currentVertex != null)
        {
            focusState = FocusMeetState.MemberEnd;
            int index;
            if(drawMembers.membersLine.Selected(touchPosition,SettingParas.lineSelectedPixels,out index))
            {
                // Points of membersLine are grouped 51 per member, so integer division turns the
                // hit point index into the member's position in members.
                index = index / 51;
                currentMember = m_drawMembers.members[index];
                float dist1 = Vector2.Distance(touchPosition, currentVertex.screenPos);
                float dist2 = Vector2.Distance(touchPosition, currentMember.screenMidPoint);
                if(dist1 > dist2)
                {
                    focusState = FocusMeetState.GridAndMember;
                }
            }
        }
        else
        {
            int index;
            if (drawMembers.membersLine.Selected(touchPosition, SettingParas.lineSelectedPixels, out index))
            {
                focusState = FocusMeetState.GridAndMember;
                index = index / 51;
                currentMember = m_drawMembers.members[index];
            }
            else
            {
                focusState = FocusMeetState.GridPoint;
            }
        }
    }
    /// <summary>
    /// Variant that looks for member midpoints before vertices, for loads that can sit on either.
    /// </summary>
    public void judgeFocusState2(Vector2 touchPosition)
    {
        //整体均衡常规性，先判断中点
        currentMember = findMemberMidPointForIOS(touchPosition);
        if(currentMember != null)
        {
            focusState = FocusMeetState.MemberMidPoint;
        }
        else if((currentVertex = findVertexForIOS()) != null)
        {
            focusState = FocusMeetState.MemberEnd;
        }
        else
        {
            focusState = FocusMeetState.GridPoint;
        }
    }
    /// <summary>
    /// Result views only care about members: a hit selects the member and anything else shows the
    /// observe cross.
    /// </summary>
    public void judgeFocusState3(Vector2 touchPosition)
    {
        focusState = FocusMeetState.ObseveCross;
        int index;
        if (drawMembers.membersLine.Selected(touchPosition, SettingParas.lineSelectedPixels, out index))
        {
            index = index / 51;
            currentMember = m_drawMembers.members[index];
            focusState = FocusMeetState.GridAndMember;
        }
    }
    /// <summary>
    /// Returns the first vertex, in list order, whose screen position lies between the nearest and
    /// next grid lines on both axes. With the nearest/next scheme, touches up to about one grid
    /// unit away can still pick the vertex.
    /// </summary>
    public DrawVertex findVertexForIOS()
    {
        //check for endVertex
        foreach (DrawVertex vertex in drawVertices.vertices)
        {
            if (MathTools.isBetweenTwo(nearstFocusX, nextFocusX, vertex.screenX) &&
                MathTools.isBetweenTwo(nearstFocusY, nextFocusY, vertex.screenY))
            {
                // Stored so the guide circle is drawn on the vertex itself rather than on the
                // touch.
                endScreenPos = vertex.screenPos;
                return vertex;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the first member whose midpoint lies inside a square around the touch with
    /// half-width unitGridPixels × zoomSensitivity. For example, 60 px units and sensitivity 0.5
    /// give ±30 px.
    /// </summary>
    public DrawMember findMemberMidPointForIOS(Vector2 touchPosition)
    {
        
        //cause the input are all in the same screen coordinate,so i can combining the two if.
        float currentX = touchPosition.x;
        float currentY = touchPosition.y;
        float offset = unitGridPixels * SettingParas.zoomSensitivity;
        foreach (DrawMember member in drawMembers.members)
        {
            // Overwritten for every member tested. It only matters after a hit, when it holds that
            // member's midpoint.
            endScreenPos = member.screenMidPoint;
            if (MathTools.isBetweenTwo(currentX - offset, currentX + offset, endScreenPos.x) &&
                MathTools.isBetweenTwo(currentY - offset, currentY + offset, endScreenPos.y))
            {
                focusState = FocusMeetState.MemberMidPoint;
                return member;
            }
        }
        return null;
    }
    private void makeGuideLineForIOS()
    {
        // Fills guideLine from index 0 with the marker for this frame's focus, then clears the
        // rest up to index 99 so nothing from an earlier, longer marker remains.
        switch (focusState)
        {
            case FocusMeetState.NoInput:
                // The box-select line has only 5 points.
                DrawTools.resetLines(guideLine, 0, guideLine.points2.Count - 1);
                break;
            case FocusMeetState.GridPoint:
                int index = DrawTools.drawGridCross(guideLine, 0, nearstFocusX, nearstFocusY);
                DrawTools.resetLines(guideLine, index + 1, 99);
                break;
            case FocusMeetState.MemberEnd:
            case FocusMeetState.MemberMidPoint:
                int indexCircle = DrawTools.drawMemberEndCircle(guideLine, 0, endScreenPos.x, endScreenPos.y);
                DrawTools.resetLines(guideLine, indexCircle + 1, 99);
                break;
            case FocusMeetState.GridAndMember:
            case FocusMeetState.MaxGridAndMember:
                int indexGrid = DrawTools.drawGridCross(guideLine, 0, nearstFocusX, nearstFocusY);
                int indexMember = DrawTools.drawMemberSelected(guideLine, indexGrid + 1, currentMember);
                DrawTools.resetLines(guideLine, indexMember + 1, 99);
                break;
            case FocusMeetState.ObseveCross:
                if (Input.touchCount > 0)
                {
                    int lastIndex = DrawTools.drawObserveCross(guideLine, 0, Input.GetTouch(0).position);
                    DrawTools.resetLines(guideLine, lastIndex + 1, 99);
                }
                else
                {
                    DrawTools.resetLines(guideLine, 0, 99);
                }
                break;
        }
        guideLine.Draw();
    }
    #region private functions
    /// <summary>
    /// Rounds to the nearest integer, with exact halves going toward the lower value. 2.6 gives 3,
    /// 2.5 gives 2, -2.6 gives -3, -2.5 gives -3, and -2.0 gives -2.
    /// </summary>
    private int getNearstInt(float a)
    {
        // The int cast truncates toward zero, so negative inputs compare with the next lower
        // integer and positive inputs with the next higher one.
        int b = (int)a;
        int subtr = 0;
        if(a < 0)
        {
            subtr = b - 1;
            if(b - a < a -subtr)
            {
                return b;          
            }
            else
            {
                return subtr;
            }
        }
        else
        {
            subtr = b + 1;
            if(subtr - a < a- b)
            {
                return subtr;
            }
            else
            {
                return b;
            }
        }
    }
    /// <summary>
    /// Zoom check. unitGridPixels must already hold the new size and lie within the SettingParas
    /// limits. Then each grid edge is scaled and shifted as zoomGridPointsForIOS would, and must
    /// stay off-screen: left ≤ 0, right ≥ Screen.width, bottom ≤ 0, top ≥ Screen.height.
    /// </summary>
    private bool isCorInRange(float scale, float valueX, float valueY)
    {
        if (unitGridPixels < SettingParas.minGridPixels)
        {
            return false;
        }
        if (unitGridPixels > SettingParas.maxGridPixels)
        {
            return false;
        }
        //start corordinate right
        float startCor = startX;
        if ((startCor * scale + valueX) > 0)
        {
            return false;
        }
        //start corordinate left
        startCor = gridLine.points2[403].x;
        if ((startCor * scale + valueX) < Screen.width)
        {
            return false;
        }
        //start corordinate upperter
        startCor = startY;
        if ((startCor * scale + valueY) > 0)
        {
            return false;
        }
        //start corordinate lower
        startCor = gridLine.points2[201].y;
        if ((startCor * scale + valueY) < Screen.height)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Snaps a screen x to the screen x of the nearest whole grid line, going through draw
    /// coordinates.
    /// </summary>
    private int getNearstSceenXCor(int screenXCor)
    {
        int nearDrawCor = getNearstIntXDrawCor(screenXCor);
        screenXCor = GeoTransform.DrawToScreenPointX(nearDrawCor, unitGridPixels, startX);
        return screenXCor;
    }
    /// <summary>
    /// Converts screen x to draw units relative to startX, then rounds with getNearstInt.
    /// </summary>
    private int getNearstIntXDrawCor(int screenXCor)
    {
        float drawXCor = GeoTransform.ScreenToDrawPointX(screenXCor, unitGridPixels, startX);
        return getNearstInt(drawXCor);
    }
    /// <summary>
    /// Y version of getNearstSceenXCor, relative to startY.
    /// </summary>
    private int getNearstSceenYCor(int screenYCor)
    {
        int nearDrawCor = getNearstIntYDrawCor(screenYCor);
        screenYCor = GeoTransform.DrawToScreenPointY(nearDrawCor, unitGridPixels, startY);
        return screenYCor;
    }
    private int getNearstIntYDrawCor(int screenYCor)
    {
        float drawYCor = GeoTransform.ScreenToDrawPointY(screenYCor, unitGridPixels, startY);
        return getNearstInt(drawYCor);
    }
    /// <summary>
    /// Pan check. Example: with startX = −10, a shift of +15 would put the left edge at 5 &gt; 0,
    /// so the whole pan is refused.
    /// </summary>
    private bool isCorInRange(Vector2 translateVector)
    {
        //start corordinate right
        float startCor = startX;
        if ((startCor + translateVector.x) > 0)
        {
            return false;
        }
        //start corordinate left
        startCor = gridLine.points2[403].x;
        if ((startCor + translateVector.x) < Screen.width)
        {
            return false;
        }
        //start corordinate upperter
        startCor = startY;
        if ((startCor + translateVector.y) > 0)
        {
            return false;
        }
        //start corordinate lower
        startCor = gridLine.points2[201].y;
        if ((startCor + translateVector.y) < Screen.height)
        {
            return false;
        }
        return true;
    }
    #endregion

    //switch to specified runing mode
    public void setResponseMode(string name)
    {
        // Maps a button name to a mode. Editing modes clear the selection and refresh. Result
        // buttons build or reuse analysis results and draw a diagram. Panel buttons open their
        // container. Unknown names fall back to Observe.
        switch (name)
        {
            case "DrawLineBtn":
                responseMode = ResponseMode.DrawStructure;
                sideBtnCtrl.activateSideBtnUndoState();
                setResponseModeHelper();
                break;
            case "SingleSelectBtn":
                responseMode = ResponseMode.SingleSelect;
                sideBtnCtrl.activateSideBtnSelectState();
                helpLine.setHelpParasWhenSelected();
                setResponseModeHelper();
                break;
            case "MultiPlusBtn":
                // Switching between box add and box remove, or coming from Observe, keeps the
                // selection so both gestures can refine it. Any other source clears it.
                if (responseMode != ResponseMode.MultiSelectMinus &&
                    responseMode != ResponseMode.Observe)
                {
                    processedVertices.Clear();
                    processedMembers.Clear();
                }
                helpLine.setHelpParasWhenSelected();
                sideBtnCtrl.activateSideBtnSelectState();
                responseMode = ResponseMode.MultiSelectPlus;
                freshAllLines();
                break;
            case "MultiMinusBtn":
                if (responseMode != ResponseMode.MultiSelectPlus &&
                    responseMode != ResponseMode.Observe)
                {
                    processedVertices.Clear();
                    processedMembers.Clear();
                }
                helpLine.setHelpParasWhenSelected();
                sideBtnCtrl.activateSideBtnSelectState();
                responseMode = ResponseMode.MultiSelectMinus;
                freshAllLines();
                break;
            case "SupportBtn1":
                responseMode = ResponseMode.AddSupport1;
                sideBtnCtrl.activateSideBtnUndoState();
                setResponseModeHelper();
                break;
            case "SupportBtn2":
                responseMode = ResponseMode.AddSupport2;
                sideBtnCtrl.activateSideBtnUndoState();
                setResponseModeHelper();
                break;
            case "SupportBtn3":
                responseMode = ResponseMode.AddSupport3;
                sideBtnCtrl.activateSideBtnUndoState();
                setResponseModeHelper();
                break;
            case "SupportBtn4":
                responseMode = ResponseMode.AddSupport4;
                sideBtnCtrl.activateSideBtnUndoState();
                setResponseModeHelper();
                break;
            case "SupportBtn5":
                responseMode = ResponseMode.AddSupport5;
                sideBtnCtrl.activateSideBtnUndoState();
                setResponseModeHelper();
                break;
            case "SupportBtn6":
                responseMode = ResponseMode.AddSupport6;
                sideBtnCtrl.activateSideBtnUndoState();
                setResponseModeHelper();
                break;
            case "LoadBtn1":
                responseMode = ResponseMode.AddLoad1;
                sideBtnCtrl.activateSideBtnUndoState();
                setResponseModeHelper();
                break;
            case "LoadBtn2":
                responseMode = ResponseMode.AddLoad2;
                sideBtnCtrl.activateSideBtnUndoState();
                setResponseModeHelper();
                break;
            case "LoadBtn3":
                responseMode = ResponseMode.AddLoad3;
                sideBtnCtrl.activateSideBtnUndoState();
                setResponseModeHelper();
                break;
            case "LoadBtn4":
                responseMode = ResponseMode.AddLoad4;
                sideBtnCtrl.activateSideBtnUndoState();
                setResponseModeHelper();
                break;
            case "NBtn":
                // Relies on enum order. From any mode below ObserveN, a new TransitionInfo is
                // built from the current model and solved. From a mode above ObserveR, the
                // existing infos is solved again. Between N and R, the earlier results are reused.
                int tempValue = (int)responseMode;
                //go into high calculate mode
                if (tempValue < (int)ResponseMode.ObserveN)
                {
                    infos = new TransitionInfo(drawVertices, drawMembers);
                    infos.postMethod.matrixDisplacementMethod();
                }
                else if (tempValue > (int)ResponseMode.ObserveR)
                {
                    infos.postMethod.matrixDisplacementMethod();
                }
                responseMode = ResponseMode.ObserveN;
                setResponseModeHelper2();
                // The previous diagram's objects are destroyed before the new MemberForces is
                // built, so only one diagram is on screen.
                destroyMemberForces();

                m_memberForces = new MemberForces(infos.postMethod);
                m_memberForces.axialForceInitialization();
                m_memberForces.Draw(unitGridPixels,null);
                break;
            case "VBtn":
                int tempValue1 = (int)responseMode;
                //go into high calculate mode
                if (tempValue1 < (int)ResponseMode.ObserveN)
                {
                    infos = new TransitionInfo(drawVertices, drawMembers);
                    infos.postMethod.matrixDisplacementMethod();
                }
                else if (tempValue1 > (int)ResponseMode.ObserveR)
                {
                    infos.postMethod.matrixDisplacementMethod();
                }
                responseMode = ResponseMode.ObserveV;
                setResponseModeHelper2();
                destroyMemberForces();

                m_memberForces = new MemberForces(infos.postMethod);
                m_memberForces.shearInitialization();
                m_memberForces.Draw(unitGridPixels, null);
                break;
            case "MBtn":
                int tempValue2 = (int)responseMode;
                //go into high calculate mode
                if (tempValue2 < (int)ResponseMode.ObserveN)
                {
                    infos = new TransitionInfo(drawVertices, drawMembers);
                    infos.postMethod.matrixDisplacementMethod();
                }
                else if (tempValue2 > (int)ResponseMode.ObserveR)
                {
                    infos.postMethod.matrixDisplacementMethod();
                }
                responseMode = ResponseMode.ObserveM;
                setResponseModeHelper2();
                destroyMemberForces();

                m_memberForces = new MemberForces(infos.postMethod);
                m_memberForces.momentInitialization();
                m_memberForces.Draw(unitGridPixels, null);
                break;
            case "SBtn":
                int tempValue3 = (int)responseMode;
                //go into high calculate mode
                if (tempValue3 < (int)ResponseMode.ObserveN)
                {
                    infos = new TransitionInfo(drawVertices, drawMembers);
                    infos.postMethod.matrixDisplacementMethod();
                }
                else if (tempValue3 > (int)ResponseMode.ObserveR)
                {
                    infos.postMethod.matrixDisplacementMethod();
                }
                responseMode = ResponseMode.ObserveS;
                setResponseModeHelper2();
                destroyMemberForces();

                m_memberForces = new MemberForces(infos.postMethod);
                // The displacement shape uses a blue dashed texture at doubled width so it reads
                // apart from the model's lines.
                m_memberForces.forceLine.texture = texture_dashedLine;
                m_memberForces.forceLine.textureScale = 3;
                m_memberForces.forceLine.color = Color.blue;
                m_memberForces.forceLine.lineWidth *= 2;
                m_memberForces.dispInitialization(infos.postMethod);
                m_memberForces.Draw(unitGridPixels, null);

                break;
            case "RBtn":
                int tempValue4 = (int)responseMode;
                //go into high calculate mode
                if (tempValue4 < (int)ResponseMode.ObserveN)
                {
                    infos = new TransitionInfo(drawVertices, drawMembers);
                    infos.postMethod.matrixDisplacementMethod();
                }
                else if (tempValue4 > (int)ResponseMode.ObserveR)
                {
                    infos.postMethod.matrixDisplacementMethod();
                }
                responseMode = ResponseMode.ObserveR;
                setResponseModeHelper2();
                // reactionInitialization replaces m_memberForces with a diagram that holds only
                // the support reactions.
                destroyMemberForces();
                //initialize the member forces
                reactionInitialization(infos.postMethod, drawVertices);
                m_memberForces.DrawReaction(drawVertices);
                break;
            case "DynamicsBtn":
                // Only builds TransitionInfo when coming from the editing side; no solve runs
                // here.
                int tempValue5 = (int)ContainerCtrl.lastResponseMode; // responseMode is already ObserveAI here
                //go into high calculate mode
                if (tempValue5 < (int)ResponseMode.ObserveN)
                {
                    infos = new TransitionInfo(drawVertices, drawMembers);
                }
                setResponseModeHelper2();
                destroyMemberForces();

                addDynamicsContainer();
                responseMode = ResponseMode.ObserveDynamics;
                break;
            case "InfluenceLineBtn":
                int tempValue6 = (int)ContainerCtrl.lastResponseMode; // responseMode is already ObserveAI here
                //go into high calculate mode
                if (tempValue6 < (int)ResponseMode.ObserveN)
                {
                    infos = new TransitionInfo(drawVertices, drawMembers);
                }
                setResponseModeHelper2();
                destroyMemberForces();

                // responseMode is only switched when the panel is still open after being added.
                addInfluenceContainer();
                // With no member the panel has already closed itself (ContainerCtrl.lastContainer null).
                if (ContainerCtrl.lastContainer != null) responseMode = ResponseMode.ObserveInfluence;
                break;
            case "GeometricBtn1":
                int tempValue7 = (int)ContainerCtrl.lastResponseMode; // responseMode is already ObserveAI here
                //go into high calculate mode
                if (tempValue7 < (int)ResponseMode.ObserveN)
                {
                    infos = new TransitionInfo(drawVertices, drawMembers);
                }
                setResponseModeHelper2();
                destroyMemberForces();

                addGeometriceContainer1();
                responseMode = ResponseMode.ObserveGeometric;
                break;
            // These panels put the manager in ObserveAI and the side buttons in result state. Some
            // set the mode before adding the panel and some after.
            case "GeometricBtn2":
                setResponseModeHelper3();
                addGeometriceContainer2();
                break;
            case "SectionMethodBtn":
                addSectionMethodContainer();
                setResponseModeHelper3();
                break;
            case "DisplacementBtn":
                addDispContainer();
                setResponseModeHelper3();
                break;
            case "ForceMethodBtn":
                addForceMethodContainer();
                setResponseModeHelper3();
                break;
            case "DisplacementMethodBtn":
                addDispMethodContainer();
                setResponseModeHelper3();
                break;
            // Moment distribution has its own mode, which freshAllLines treats through the
            // DMContainerCtrl check in its default branch.
            case "MomentDistributionBtn":
                addMDMContainer();
                responseMode = ResponseMode.ObserveMDM;
                sideBtnCtrl.activateSideBtnResultState();
                break;
            case "MotionEquationBtn":
                addMotionEqContainer();
                setResponseModeHelper3();
                break;
            default:
                responseMode = ResponseMode.Observe;
                setResponseModeHelper();
                sideBtnCtrl.activateSideBtnUndoState();
                break;
        }
    }
    /// <summary>
    /// Editing-mode switch: drop the selection and redraw without it.
    /// </summary>
    private void setResponseModeHelper()
    {
        processedVertices.Clear();
        processedMembers.Clear();
        freshAllLines();
    }
    /// <summary>
    /// Result-mode switch: result side buttons and an empty selection, without a redraw, because
    /// the caller draws the diagram next.
    /// </summary>
    private void setResponseModeHelper2()
    {
        sideBtnCtrl.activateSideBtnResultState();
        processedVertices.Clear();
        processedMembers.Clear();
    }
    /// <summary>
    /// Panel mode: used while an analysis panel is open. Grid panning still works in it.
    /// </summary>
    private void setResponseModeHelper3()
    {
        responseMode = ResponseMode.ObserveAI;
        sideBtnCtrl.activateSideBtnResultState();
    }

    //initialize specified force data
    private void reactionInitialization(PostMethod postMethod,DrawVertices vertices)
    {
        // Builds reaction labels for every supported vertex. Components 1 and 2 are read through
        // the vertex's force joint index and component 3 through its moment joint index. Indices
        // are passed 1-based, hence +1.
        GameObject labelInstance = null;
        ForceLabel forceLabel = null;
        List<MemberForce> forceInstances = new List<MemberForce>();
        for(int i = 0;i <vertices.numVertex;i++)
        {
            DrawVertex vertex = vertices.vertices[i];
            // Components read per support: hinged 1,2; clamped 1,2,3; movable hinged X 1; movable
            // hinged Y 2; sliding X 1,3; sliding Y 2,3. No label is made for a joint index of −1
            // or for values that count as zero.
            switch(vertex.supportType)
            {
                case SupportType.NoSupport:
                    break;
                case SupportType.HingedSupport:
                    float force = 0;
                    int vertexIndex = infos.getJointIndex(VertexLoadType.ConcForce, vertex);
                    if (vertexIndex != -1)
                    {
                        force = (float)postMethod.getEndReaction(1, vertexIndex + 1);
                        if (!MathTools.isEqualDrawZero(force))
                        {
                            labelInstance = addLabel(5);
                            // The first argument is the vertex's position in the list, so the
                            // label attaches to that vertex.
                            forceLabel = new ForceLabel(i, force, labelInstance);
                            MemberForce memberForce = new MemberForce(forceLabel, 1);
                            forceInstances.Add(memberForce);
                        }
                        force = (float)postMethod.getEndReaction(2, vertexIndex + 1);
                        if (!MathTools.isEqualDrawZero(force))
                        {
                            labelInstance = addLabel(5);
                            forceLabel = new ForceLabel(i, force, labelInstance);
                            MemberForce memberForce = new MemberForce(forceLabel, 2);
                            forceInstances.Add(memberForce);
                        }
                    }
                    break;
                case SupportType.ClampedSupport:
                    float force1 = 0;
                    int vertexIndex1 = infos.getJointIndex(VertexLoadType.ConcForce, vertex);
                    if (vertexIndex1 != -1)
                    {
                        force1 = (float)postMethod.getEndReaction(1, vertexIndex1 + 1);
                        if (!MathTools.isEqualDrawZero(force1))
                        {
                            labelInstance = addLabel(5);
                            forceLabel = new ForceLabel(i, force1, labelInstance);
                            MemberForce memberForce = new MemberForce(forceLabel, 1);
                            forceInstances.Add(memberForce);
                        }
                        force1 = (float)postMethod.getEndReaction(2, vertexIndex1 + 1);
                        if (!MathTools.isEqualDrawZero(force1))
                        {
                            labelInstance = addLabel(5);
                            forceLabel = new ForceLabel(i, force1, labelInstance);
                            MemberForce memberForce = new MemberForce(forceLabel, 2);
                            forceInstances.Add(memberForce);
                        }
                    }
                    vertexIndex1 = infos.getJointIndex(VertexLoadType.ConcMoment, vertex);
                    if (vertexIndex1 != -1)
                    {
                        force1 = (float)postMethod.getEndReaction(3, vertexIndex1 + 1);
                        if (!MathTools.isEqualDrawZero(force1))
                        {
                            labelInstance = addLabel(5);
                            forceLabel = new ForceLabel(i, force1, labelInstance);
                            MemberForce memberForce = new MemberForce(forceLabel, 3);
                            forceInstances.Add(memberForce);
                        }
                    }
                    break;
                case SupportType.MovableHingedXSupport:
                    float force2 = 0;
                    int vertexIndex2 = infos.getJointIndex(VertexLoadType.ConcForce, vertex);
                    if (vertexIndex2 != -1)
                    {
                        force2 = (float)postMethod.getEndReaction(1, vertexIndex2 + 1);
                        if (!MathTools.isEqualDrawZero(force2))
                        {
                            labelInstance = addLabel(5);
                            forceLabel = new ForceLabel(i, force2, labelInstance);
                            MemberForce memberForce = new MemberForce(forceLabel, 1);
                            forceInstances.Add(memberForce);
                        }
                    }
                    break;
                case SupportType.MovableHingedYSupport:
                    float force3 = 0;
                    int vertexIndex3 = infos.getJointIndex(VertexLoadType.ConcForce, vertex);
                    if (vertexIndex3 != -1)
                    {
                        force3 = (float)postMethod.getEndReaction(2, vertexIndex3 + 1);
                        if (!MathTools.isEqualDrawZero(force3))
                        {
                            labelInstance = addLabel(5);
                            forceLabel = new ForceLabel(i, force3, labelInstance);
                            MemberForce memberForce = new MemberForce(forceLabel, 2);
                            forceInstances.Add(memberForce);
                        }
                    }
                    break;
                case SupportType.SlidingXSupport:
                    float force4 = 0;
                    int vertexIndex4 = infos.getJointIndex(VertexLoadType.ConcForce, vertex);
                    if (vertexIndex4 != -1)
                    {
                        force4 = (float)postMethod.getEndReaction(1, vertexIndex4 + 1);
                        if (!MathTools.isEqualDrawZero(force4))
                        {
                            labelInstance = addLabel(5);
                            forceLabel = new ForceLabel(i, force4, labelInstance);
                            MemberForce memberForce = new MemberForce(forceLabel, 1);
                            forceInstances.Add(memberForce);
                        }
                    }
                    vertexIndex4 = infos.getJointIndex(VertexLoadType.ConcMoment, vertex);
                    if (vertexIndex4 != -1)
                    {
                        force4 = (float)postMethod.getEndReaction(3, vertexIndex4 + 1);
                        if (!MathTools.isEqualDrawZero(force4))
                        {
                            labelInstance = addLabel(5);
                            forceLabel = new ForceLabel(i, force4, labelInstance);
                            MemberForce memberForce = new MemberForce(forceLabel, 3);
                            forceInstances.Add(memberForce);
                        }
                    }
                    break;
                case SupportType.SlidingYSupport:
                    float force5 = 0;
                    int vertexIndex5 = infos.getJointIndex(VertexLoadType.ConcForce, vertex);
                    if (vertexIndex5 != -1)
                    {
                        force5 = (float)postMethod.getEndReaction(2, vertexIndex5 + 1);
                        if (!MathTools.isEqualDrawZero(force5))
                        {
                            labelInstance = addLabel(5);
                            forceLabel = new ForceLabel(i, force5, labelInstance);
                            MemberForce memberForce = new MemberForce(forceLabel, 2);
                            forceInstances.Add(memberForce);
                        }
                    }
                    vertexIndex5 = infos.getJointIndex(VertexLoadType.ConcMoment, vertex);
                    if (vertexIndex5 != -1)
                    {
                        force5 = (float)postMethod.getEndReaction(3, vertexIndex5 + 1);
                        if (!MathTools.isEqualDrawZero(force5))
                        {
                            labelInstance = addLabel(5);
                            forceLabel = new ForceLabel(i, force5, labelInstance);
                            MemberForce memberForce = new MemberForce(forceLabel, 3);
                            forceInstances.Add(memberForce);
                        }
                    }
                    break;
            }
        }
        // The collected reactions become the new diagram that DrawReaction renders.
        m_memberForces = new MemberForces(postMethod,forceInstances);
    }
    /// <summary>
    /// Fills the existing m_memberForces.forces, one entry per member, with influence-line samples.
    /// So a MemberForces sized to the members must be created first, as freshInfluenceLine does.
    /// Returns the largest absolute value found, which is used as the drawing scale.
    /// </summary>
    public float influenceInitialization(PostMethod postMethod,InfluenceInfo info)
    {
        MemberForces.type = CalculationType.Influence;
        double minValue = 0;
        double maxValue = 0;
        for (int i = 0; i < drawMembers.numMember; i++)
        {
            DrawMember member = drawMembers.members[i];
            m_memberForces.forces[i] = new MemberForce(member);

            double[] TmpForces = null;
            // Support influence lines are sampled by direction and member; displacement ones also
            // use the force type, target number and scale position. Each array holds
            // calculateSteps + 1 samples along the member.
            if (info.isSupport)
            {
                TmpForces = postMethod.getInfluencialSupportForceForStep(
                    info.forceDirection,
                    i + 1,
                    SettingParas.calculateSteps);
            }
            else
            {
                TmpForces = postMethod.getInfluencialDisplacementsForStep(info.forceDirection, info.forceType,
                     info.no, info.scalePos, i + 1,
                    SettingParas.calculateSteps);
            }
            GameObject go = null;
            ForceLabel forceLabel = null;
            // End values get a label whenever they are non-zero.
            if (!MathTools.isEqualDrawZero(TmpForces[0]))
            {
                go = addLabel(5);
                forceLabel = new ForceLabel(0, (float)TmpForces[0], go);
                m_memberForces.forces[i].addLabel(forceLabel);
            }
            if (!MathTools.isEqualDrawZero(TmpForces[SettingParas.calculateSteps]))
            {
                go = addLabel(5);
                forceLabel = new ForceLabel(member.length, (float)TmpForces[SettingParas.calculateSteps], go);
                m_memberForces.forces[i].addLabel(forceLabel);
            }

            // Spacing of the samples along the member. Example: length 120 and 20 steps give 6, so
            // an extreme at sample 7 is labelled at 42.
            float perPixels = member.length / SettingParas.calculateSteps;
            int tempIndex = MathTools.getMinIndexInArray(TmpForces);
            // Running minimum over all members. It starts at 0, so the result is never above zero,
            // and the returned scale covers at least 0.
            minValue = minValue < TmpForces[tempIndex] ? minValue : TmpForces[tempIndex];
            // Interior extremes are labelled once; extremes at the ends already have their end
            // label.
            if (tempIndex != 0 && tempIndex != SettingParas.calculateSteps && !MathTools.isEqualDrawZero(TmpForces[tempIndex]))
            {
                go = addLabel(5);
                forceLabel = new ForceLabel(perPixels * tempIndex, (float)TmpForces[tempIndex], go);
                m_memberForces.forces[i].addLabel(forceLabel);
            }

            int tempIndex1 = MathTools.getMaxIndexInArray(TmpForces);
            maxValue = maxValue > TmpForces[tempIndex1] ? maxValue : TmpForces[tempIndex1];
            if (tempIndex1 != 0 && tempIndex1 != SettingParas.calculateSteps && !MathTools.isEqualDrawZero(TmpForces[tempIndex1]))
            {
                go = addLabel(5);
                forceLabel = new ForceLabel(perPixels * tempIndex1, (float)TmpForces[tempIndex1], go);
                m_memberForces.forces[i].addLabel(forceLabel);
            }
        }
        // Returns whichever of the overall minimum and maximum has the larger magnitude, as a
        // positive number.
        if (Math.Abs(minValue) > Math.Abs(maxValue))
            return (float)Math.Abs(minValue);
        else
            return (float)Math.Abs(maxValue);
    }
    /// <summary>
    /// Order matters: the influence solve runs first, then the old diagram is destroyed, a new
    /// MemberForces is created over the fresh results, its scale is set, and it is drawn.
    /// </summary>
    public void freshInfluenceLine()
    {
        //compute the postMethod first.
        if (infos.influenceInfo.isSupport)
        {
            infos.postMethod.influneceSupportLine(
                infos.influenceInfo.forceType,
                infos.influenceInfo.no,
                infos.influenceInfo.eleNos
                );
        }
        else
        {
            infos.postMethod.influenceLine(
                infos.influenceInfo.forceType,
                infos.influenceInfo.no,
                infos.influenceInfo.scalePos);
        }

        destroyMemberForces();
        //init the m_memberForces later.
        m_memberForces = new MemberForces(infos.postMethod);
        // Static scale shared by the diagram drawing code.
        MemberForces.maxValue = influenceInitialization(infos.postMethod, infos.influenceInfo);

        //draw operations
        m_memberForces.Draw(unitGridPixels, infos.influenceInfo);
    }

    //add specified game object inside the program
    public GameObject addLabel(int type)
    {
        // Clones the label prefab under labelParent. Passing false keeps the prefab's local layout
        // instead of its world position. The type picks a style, and numbers outside 0–6 keep the
        // prefab's own style.
        GameObject go = Instantiate(label) as GameObject;
        go.transform.SetParent(labelParent, false);

        Text labelText = go.GetComponent<Text>();
        switch (type)
        {
            case 0:
                labelText.color = new Color(0.2f, 0.2f, 0.8f, 0.3f);
                labelText.fontSize = 35;
                break;
            case 1:
                labelText.fontStyle = FontStyle.BoldAndItalic;
                labelText.alignment = TextAnchor.UpperCenter;
                labelText.fontSize = 30;
                break;
            case 2:
                labelText.color = Color.blue;
                labelText.alignment = TextAnchor.UpperCenter;
                labelText.fontSize = 33;
                break;
            case 3:
                labelText.color = Color.blue;
                labelText.alignment = TextAnchor.UpperCenter;
                labelText.fontSize = 33;
                labelText.horizontalOverflow = HorizontalWrapMode.Overflow;
                labelText.verticalOverflow = VerticalWrapMode.Overflow;
                break;
            case 4:
                labelText.color = Color.blue;
                labelText.alignment = TextAnchor.MiddleCenter;
                labelText.fontSize = 33;
                labelText.horizontalOverflow = HorizontalWrapMode.Overflow;
                labelText.verticalOverflow = VerticalWrapMode.Overflow;
                break;
            case 5:
                labelText.color = Color.blue;
                labelText.alignment = TextAnchor.UpperCenter;
                labelText.fontSize = 33;
                labelText.horizontalOverflow = HorizontalWrapMode.Overflow;
                labelText.verticalOverflow = VerticalWrapMode.Overflow;
                break;
            case 6:
                labelText.color = Color.blue;
                labelText.alignment = TextAnchor.MiddleCenter;
                labelText.fontSize = 50;
                labelText.horizontalOverflow = HorizontalWrapMode.Overflow;
                labelText.verticalOverflow = VerticalWrapMode.Overflow;
                labelText.rectTransform.pivot = new Vector2(.5f, .5f);
                break;
        }
        return go;
    }
    /// <summary>
    /// Panel factory: logs an analytics event, instantiates the prefab under containersParent
    /// keeping local layout, and returns the instance so callers can configure it.
    /// </summary>
    public GameObject addSingleVertexContainer()
    {
        Umeng.Analytics.Event("SingleVertex");

        GameObject go = Instantiate(singleVertexContainer) as GameObject;
        go.transform.SetParent(containersParent, false);
        return go;
    }
    public GameObject addSingleMemberContainer()
    {
        Umeng.Analytics.Event("SingleMember");

        GameObject go = Instantiate(singleMemberContainer) as GameObject;
        go.transform.SetParent(containersParent, false);
        return go;
    }
    public GameObject addMultiContainer()
    {
        Umeng.Analytics.Event("MultiSelect");

        GameObject go = Instantiate(multiContainer) as GameObject;
        go.transform.SetParent(containersParent, false);
        return go;
    }
    //The function for SmallWindow
    public GameObject addVertexDeleteWindow()
    {
        // Reuses the small window as a confirm prompt naming the first selected vertex. The
        // selection must not be empty.
        Umeng.Analytics.Event("Delete");

        smallWindowCtrl.setLabel(SmallWindowState.Reminder, "确定删除节点" + processedVertices[0].ToString() + "吗？");
        return smallWindowCtrl.gameObject;
    }
    public GameObject addMemberDeleteWindow()
    {
        Umeng.Analytics.Event("Delete");

        smallWindowCtrl.setLabel(SmallWindowState.Reminder, "确定删除杆件" + processedMembers[0].ToString() + "吗？");
        return smallWindowCtrl.gameObject;
    }
    /// <summary>
    /// Lists every selected vertex and then every selected member in the prompt.
    /// </summary>
    public GameObject addDeleteWindow()
    {
        Umeng.Analytics.Event("Delete");

        string tempStr = string.Empty;
        foreach(DrawVertex vertex in processedVertices)
        {
            tempStr = tempStr + "节点" + vertex.ToString() + " ";
        }
        foreach(DrawMember member in processedMembers)
        {
            tempStr = tempStr + "杆件" + member.ToString() + " ";
        }
        smallWindowCtrl.setLabel(SmallWindowState.Reminder, "确定删除" + tempStr + "吗？");
        return smallWindowCtrl.gameObject;
    }
    /// <summary>
    /// Confirm prompt for clearing the whole model.
    /// </summary>
    public GameObject addNewWindow()
    {
        Umeng.Analytics.Event("New");

        smallWindowCtrl.setLabel(SmallWindowState.Reminder, "确定清除一切重新建模吗？");
        return smallWindowCtrl.gameObject;
    }
    //The function for MemberForceShowerCtrl
    public GameObject addInternalForceContainer()
    {
        // Opens the member's internal-force panel only when the touch was on a member. Otherwise
        // returns null and does nothing.
        if (focusState == FocusMeetState.GridAndMember)
        {
            processedMembers.Clear();
            processedMembers.Add(currentMember);
            // The member becomes the selection. The mode returns to ContainerCtrl.lastResponseMode
            // so the diagram keeps being redrawn.
            GameObject go = Instantiate(internalForceContainer) as GameObject;
            go.transform.SetParent(containersParent, false);
            // The result view stays in force while the panel is open, so its diagram is kept.
            responseMode = ContainerCtrl.lastResponseMode;

            Umeng.Analytics.Event("InternalForce");

            return go;
        }
        return null;
    }
    private GameObject addDynamicsContainer()
    {
        Umeng.Analytics.Event("Dynamics");

        GameObject go = Instantiate(dynamicsContainer) as GameObject;
        go.transform.SetParent(containersParent, false);
        return go;
    }
    private GameObject addInfluenceContainer()
    {
        Umeng.Analytics.Event("Influence");

        GameObject go = Instantiate(influenceContainer) as GameObject;
        go.transform.SetParent(containersParent, false);
        return go;
    }
    //Geometric analyze
    private GameObject addGeometriceContainer1()
    {
        Umeng.Analytics.Event("Geo1");

        GameObject go = Instantiate(geometricContainer1) as GameObject;
        go.transform.SetParent(containersParent, false);
        return go;
    }
    private GameObject addGeometriceContainer2()
    {
        Umeng.Analytics.Event("Geo2");

        GameObject go = Instantiate(geometricContainer2) as GameObject;
        go.transform.SetParent(containersParent, false); 
        return go;
    }
    private GameObject addSectionMethodContainer()
    {
        Umeng.Analytics.Event("SectionMethod");

        GameObject go = Instantiate(sectionMethodContainer) as GameObject;
        go.transform.SetParent(containersParent, false);
        return go;
    }
    private GameObject addDispContainer()
    {
        Umeng.Analytics.Event("DispCalculate");

        GameObject go = Instantiate(dispContainer) as GameObject;
        go.transform.SetParent(containersParent, false);
        return go;
    }
    private GameObject addForceMethodContainer()
    {
        Umeng.Analytics.Event("ForceMethod");

        GameObject go = Instantiate(forceMethodContainer) as GameObject;
        go.transform.SetParent(containersParent, false);
        return go;
    }
    private GameObject addDispMethodContainer()
    {
        Umeng.Analytics.Event("DisplacementMethod");

        GameObject go = Instantiate(dispMethodContainer) as GameObject;
        go.transform.SetParent(containersParent, false);
        return go;
    }
    private GameObject addMDMContainer()
    {
        Umeng.Analytics.Event("MDM");

        GameObject go = Instantiate(MDMContainer) as GameObject;
        go.transform.SetParent(containersParent, false);
        return go;
    }
    private GameObject addMotionEqContainer()
    {
        Umeng.Analytics.Event("MotionEq");

        GameObject go = Instantiate(motionEqContainer) as GameObject;
        go.transform.SetParent(containersParent, false);
        return go;
    }

    //Other ordinal funtions
    public bool isEqualLastVertex(float x,float y)
    {
        // True when both draw coordinates match lastVertex within MathTools.isEqual. lastVertex
        // must be set.
        if(MathTools.isEqual(x,lastVertex.x) && MathTools.isEqual(y,lastVertex.y))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Removes a vertex and everything hanging off it. Every other vertex loses its first member
    /// that touches the deleted one, and that member's loads and entry in drawMembers. Vertices
    /// left with no members are deleted too. Example: in chain A–B–C where A and C have no other
    /// members, deleting B removes A and C as well.
    /// </summary>
    public void deleteVertex(DrawVertex currentVertex)
    {
        List<int> tempArray = new List<int>();
        int index = 0;
        foreach (DrawVertex vertex in m_drawVertices.vertices)
        {
            if (vertex != currentVertex)
            {
                bool hasIn = false;
                // Only one member is removed per neighbouring vertex before the loop breaks.
                for (int i = 0; i < vertex.numMember; i++)
                {
                    if (vertex.members[i].startVertex == currentVertex ||
                        vertex.members[i].endVertex == currentVertex)
                    {
                        drawMembers.clearMemberLoads(vertex.members[i]);
                        drawMembers.Remove(vertex.members[i]);
                        vertex.members.RemoveAt(i);
                        hasIn = true;
                        break;
                    }
                }
                if (hasIn)
                {
                    if (vertex.numMember < 1)
                    {
                        tempArray.Add(index);
                    }
                }
            }
            else
            {
                // Indices are positions in m_drawVertices.vertices, which DeleteVertices receives
                // after the scan so the list is not changed while it is enumerated.
                tempArray.Add(index);
            }
            index++;
        }
        // Loads were removed above, so the load line is resized to the remaining load points
        // before vertices go.
        drawMembers.loadsLine.Resize(drawMembers.numLoadPoints);
        m_drawVertices.DeleteVertices(tempArray);
    }
    /// <summary>
    /// If either end has only this member, deleting that vertex also removes the member. Otherwise
    /// the loads are cleared, the member is detached from its vertices, and it is removed.
    /// </summary>
    public void deleteMember(DrawMember currentMember)
    {
        if (currentMember.startVertex.numMember <= 1)
        {
            deleteVertex(currentMember.startVertex);
        }
        else if (currentMember.endVertex.numMember <= 1)
        {
            deleteVertex(currentMember.endVertex);
        }
        else
        {
            drawMembers.clearMemberLoads(currentMember);
            currentMember.deleteMember();
            drawMembers.Remove(currentMember);
        }
    }
    /// <summary>
    /// Folds deletedVertex into retainedVertex. The lower number is kept, and a support is
    /// inherited if the retained vertex has none. Members of the deleted vertex collapse, merge
    /// with a duplicate, or move across. Example: deleted D with members D–R, D–X, D–Y where R
    /// already links X: the first collapses, the second is a duplicate, only D–Y moves, so the kept
    /// index set is {2}.
    /// </summary>
    public void mergeTwoVertices(DrawVertex retainedVertex, DrawVertex deletedVertex)
    {
        retainedVertex.no = retainedVertex.no < deletedVertex.no ?
             retainedVertex.no : deletedVertex.no;
        if (retainedVertex.supportType == SupportType.NoSupport && deletedVertex.supportType != SupportType.NoSupport)
        {
            retainedVertex.supportType = deletedVertex.supportType;
        }

        List<int> tempArray = new List<int>();
        int index = 0;
        foreach (DrawMember member in deletedVertex.members)
        {
            // The member's far end, seen from the vertex being deleted.
            DrawVertex vertex = (member.startVertex == deletedVertex ? member.endVertex : member.startVertex);
            //判断杆件是否为它们俩共有的杆件，若是，则删除之
            if (vertex == retainedVertex)
            {
                // The member joining the two merged vertices would have zero length. It is dropped
                // from the retained list and, because its index is not kept, removed from the
                // model below.
                retainedVertex.members.Remove(member);
            }
            else
            {
                // The retained vertex already links that far vertex. The surviving member takes
                // the lower number and the duplicate is removed below.
                DrawMember repeatMember = retainedVertex.isContains(vertex);
                if (repeatMember != null)
                {
                    //change the removed member's no
                    repeatMember.no = repeatMember.no < member.no ? repeatMember.no : member.no;
                }
                else
                {
                    // Index kept so the private deleteVertex leaves this member in the model.
                    tempArray.Add(index);
                    // Either way, after rebinding the far vertex is the start and the retained
                    // vertex is the end.
                    if (member.startVertex == vertex)
                        member.setVertices(member.startVertex, retainedVertex);
                    else
                        member.setVertices(member.endVertex, retainedVertex);
                    retainedVertex.members.Add(member);                  
                }
            }
            index++;
        }
        // Removes the members not kept and then the deleted vertex itself.
        deleteVertex(deletedVertex, tempArray);

        // Type, label position, label text and member end data are refreshed after the member set
        // has changed.
        retainedVertex.setVertexType();
        DrawVertices.setLbPoses(retainedVertex);
        retainedVertex.label.GetComponent<Text>().text = retainedVertex.ToString();
        retainedVertex.exchangeVericesInMembers();

        //排序，根据所处的原始节点的编号，而非坐标。
        m_drawVertices.vertices.Sort((x, y) =>
        {
            // Orders vertices by ascending number, so the list order follows numbering and not
            // position.
            return x.no - y.no;
        });
    }
    /// <summary>
    /// Removes the vertex's members except those whose indices are listed, then the vertex. The
    /// indices refer to the vertex's members list.
    /// </summary>
    private void deleteVertex(DrawVertex currentVertex,List<int> tempList)
    {
        for (int i = 0; i < currentVertex.numMember; i++)
        {
            if (!tempList.Contains(i))
            {
                drawMembers.clearMemberLoads(currentVertex.members[i]);
                drawMembers.Remove(currentVertex.members[i]);
            }
        }

        m_drawVertices.Remove(currentVertex);
    }
    /// <summary>
    /// Adds boxed items to the selection. Vertices count if strictly inside the box. A
    /// left-to-right drag takes members wholly inside; a right-to-left drag takes members that
    /// cross or touch the box. Returns true if anything new was added.
    /// </summary>
    public bool addMultiSelectedMembersAndVertices(Vector2 lastInput,Vector2 currentInput)
    {
        bool memberStartLeft = true;
        float startx;
        float endx;
        // Normalises the corners to min/max. Only the horizontal direction of the drag chooses the
        // member test.
        if (lastInput.x < currentInput.x)
        {
            startx = lastInput.x;
            endx = currentInput.x;
        }
        else
        {
            startx = currentInput.x;
            endx = lastInput.x;
            memberStartLeft = false;
        }
        float starty;
        float endy;
        if (lastInput.y < currentInput.y)
        {
            starty = lastInput.y;
            endy = currentInput.y;
        }
        else
        {
            starty = currentInput.y;
            endy = lastInput.y;
        }
        //得到输入区域内所有的节点
        List<DrawVertex> validVertices = new List<DrawVertex>();
        foreach (DrawVertex vertex in m_drawVertices.vertices)
        {
            if (isVertexInRect(vertex, startx, endx, starty, endy))
            {
                validVertices.Add(vertex);
            }
        }
        //得到输入区域内所有的杆件（注意是要完整包含的，重叠部分去除）
        List<DrawMember> validMembers = new List<DrawMember>();
        if (memberStartLeft)
        {
            foreach (DrawMember member in drawMembers.members)
            {
                if (isMemberInRect(member, startx, endx, starty, endy))
                {
                    validMembers.Add(member);
                }
            }
        }
        else
        {
            foreach (DrawMember member in drawMembers.members)
            {
                if (isMemberCross(member, startx, endx, starty, endy))
                {
                    validMembers.Add(member);
                }
            }
        }

        bool isAdd = false;
        foreach (DrawVertex vertex in validVertices)
        {
            // Contains checks prevent the same vertex or member being listed twice.
            if (!processedVertices.Contains(vertex))
            {
                processedVertices.Add(vertex);
                isAdd = true;
            }
        }
        foreach (DrawMember member in validMembers)
        {
            if (!processedMembers.Contains(member))
            {
                processedMembers.Add(member);
                isAdd = true;
            }
        }
        return isAdd;
    }
    /// <summary>
    /// Mirror of the add method with the same box and member rules. Removes matching items from the
    /// selection and reports whether any were removed.
    /// </summary>
    public bool subtractMultiSelectedMembersAndVertices(Vector2 lastInput, Vector2 currentInput)
    {
        bool memberStartLeft = true;
        float startx;
        float endx;
        if (lastInput.x < currentInput.x)
        {
            startx = lastInput.x;
            endx = currentInput.x;
        }
        else
        {
            startx = currentInput.x;
            endx = lastInput.x;
            memberStartLeft = false;
        }
        float starty;
        float endy;
        if (lastInput.y < currentInput.y)
        {
            starty = lastInput.y;
            endy = currentInput.y;
        }
        else
        {
            starty = currentInput.y;
            endy = lastInput.y;
        }
        //得到输入区域内所有的节点
        List<DrawVertex> validVertices = new List<DrawVertex>();
        foreach (DrawVertex vertex in m_drawVertices.vertices)
        {
            if (isVertexInRect(vertex, startx, endx, starty, endy))
            {
                validVertices.Add(vertex);
            }
        }
        //得到输入区域内所有的杆件（注意是要完整包含的，重叠部分去除）
        List<DrawMember> validMembers = new List<DrawMember>();
        if (memberStartLeft)
        {
            foreach (DrawMember member in drawMembers.members)
            {
                if (isMemberInRect(member, startx, endx, starty, endy))
                {
                    validMembers.Add(member);
                }
            }
        }
        else
        {
            foreach (DrawMember member in drawMembers.members)
            {
                if (isMemberCross(member, startx, endx, starty, endy))
                {
                    validMembers.Add(member);
                }
            }
        }

        bool isSubtract = false;
        foreach (DrawVertex vertex in validVertices)
        {
            if (processedVertices.Contains(vertex))
            {
                processedVertices.Remove(vertex);
                isSubtract = true;
            }
        }
        foreach (DrawMember member in validMembers)
        {
            if (processedMembers.Contains(member))
            {
                processedMembers.Remove(member);
                isSubtract = true;
            }
        }
        return isSubtract;
    }
    /// <summary>
    /// Strict comparisons: a vertex lying exactly on the box edge is outside.
    /// </summary>
    private bool isVertexInRect(DrawVertex vertex, float x1, float x2, float y1, float y2)
    {
        if (vertex.screenX > x1 && vertex.screenX < x2 &&
            vertex.screenY > y1 && vertex.screenY < y2)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// A member is inside only when both endpoints are strictly inside.
    /// </summary>
    private bool isMemberInRect(DrawMember member, float x1, float x2, float y1, float y2)
    {
        if (isVertexInRect(member.startVertex, x1, x2, y1, y2) &&
            isVertexInRect(member.endVertex, x1, x2, y1, y2))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// An endpoint inside counts. Otherwise each box edge is intersected with the member's line y =
    /// slope·x + offset. Example: member (0,0)–(100,100), box x 40–60, y 30–70: edge x = 40 meets
    /// the line at y = 40, which lies on the member and inside 30–70, so the result is true.
    /// </summary>
    private bool isMemberCross(DrawMember member, float x1, float x2, float y1, float y2)
    {
        if (isVertexInRect(member.startVertex, x1, x2, y1, y2) ||
            isVertexInRect(member.endVertex, x1, x2, y1, y2))
        {
            return true;
        }
        float startx = member.startVertex.screenX;
        float starty = member.startVertex.screenY;
        float endx = member.endVertex.screenX;
        float endy = member.endVertex.screenY;
        // Non-vertical members use the slope form. Vertical ones, where the slope is undefined,
        // are handled after this block.
        if (startx != endx)
        {
            float tempSlope = (endy - starty) / (endx - startx);
            float tempOffset = endy - tempSlope * endx;
            if (MathTools.isBetweenTwo(starty, endy, y1))
            {
                float tempvalue = (y1 - tempOffset) / tempSlope;
                if (MathTools.isBetweenTwo(startx, endx, tempvalue))
                {
                    if (MathTools.isBetweenTwo(x1, x2, tempvalue))
                    {
                        return true;
                    }
                }
            }
            if (MathTools.isBetweenTwo(startx, endx, x1))
            {
                float tempvalue = x1 * tempSlope + tempOffset;
                if (MathTools.isBetweenTwo(starty, endy, tempvalue))
                {
                    if (MathTools.isBetweenTwo(y1, y2, tempvalue))
                    {
                        return true;
                    }
                }
            }
            if (MathTools.isBetweenTwo(starty, endy, y2))
            {
                float tempvalue = (y2 - tempOffset) / tempSlope;
                if (MathTools.isBetweenTwo(startx, endx, tempvalue))
                {
                    if (MathTools.isBetweenTwo(x1, x2, tempvalue))
                    {
                        return true;
                    }
                }
            }
            if (MathTools.isBetweenTwo(startx, endx, x2))
            {
                float tempvalue = x2 * tempSlope + tempOffset;
                if (MathTools.isBetweenTwo(starty, endy, tempvalue))
                {
                    if (MathTools.isBetweenTwo(y1, y2, tempvalue))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        //else
        if (MathTools.isBetweenTwo(x1, x2, startx))
        {
            // Vertical member: it crosses when its x is within the box and its span covers the
            // bottom or top edge.
            if (MathTools.isBetweenTwo(starty, endy, y1) ||
                MathTools.isBetweenTwo(starty, endy, y2))
            {
                return true;
            }
        }
        return false;
    }

    //show the grid,lines and labels again
    public void freshAllLines()
    {
        // Central redraw. Settings follow the current zoom, then vertices, members and the
        // selection highlight are drawn, then the result diagram that matches responseMode.
        SettingParas.freshSettingParas(unitGridPixels);
        m_drawVertices.Draw(startX, startY, unitGridPixels);
        m_drawMembers.Draw(unitGridPixels);
        //refresh the guideline
        helpLine.DrawWhenSelected(processedVertices, processedMembers, unitGridPixels);

        switch (responseMode)
        {
            case ResponseMode.ObserveInfluence:
                m_memberForces.Draw(unitGridPixels, infos.influenceInfo);
                break;
            case ResponseMode.ObserveR:
                m_memberForces.DrawReaction(drawVertices);
                break;
            // Geometric mode may keep an earlier diagram. A reaction diagram is redrawn as
            // reactions, anything else as a force diagram.
            case ResponseMode.ObserveGeometric:
                if (m_memberForces != null)
                {
                    if (ContainerCtrl.lastResponseMode == ResponseMode.ObserveR)
                    {
                        m_memberForces.DrawReaction(drawVertices);
                    }
                    else
                    {
                        m_memberForces.Draw(unitGridPixels, infos.influenceInfo);
                    }
                }
                break;
            case ResponseMode.ObserveN:
            case ResponseMode.ObserveV:
            case ResponseMode.ObserveM:
            case ResponseMode.ObserveS:
                m_memberForces.Draw(unitGridPixels, infos.influenceInfo);
                break;
            default:
                // The flag lags a result panel being replaced (its OnDestroy comes after the next
                // panel's OnEnable), so forces already destroyed are not drawn.
                if (!DMContainerCtrl.isActive || m_memberForces == null)
                {
                   destroyMemberForces();
                }
                else
                {
                    m_memberForces.Draw(unitGridPixels, infos.influenceInfo);
                }
                break;
        }
    }    
    /// <summary>
    /// Drops the selection and redraws.
    /// </summary>
    public void clearAndFresh()
    {
        processedMembers.Clear();
        processedVertices.Clear();
        freshAllLines();
    }        
    /// <summary>
    /// Empties the model and the selection, then redraws.
    /// </summary>
    public void clearAll()
    {
        drawVertices.clear();
        drawMembers.clear();
        processedVertices.Clear();
        processedMembers.Clear();
        freshAllLines();
    }
    /// <summary>
    /// Destroys the diagram's objects and clears the reference, so freshAllLines and later buttons
    /// see no diagram.
    /// </summary>
    public void destroyMemberForces()
    { 
        if (m_memberForces != null)
        {
            m_memberForces.destroyForces();
        }
        m_memberForces = null;
    }

    //get the gridlines values when showed in the scene
    private int getScreenXCor(ref int startScreenXCor)
    {
        // Walks right from startX, one grid step at a time, to the first vertical line with screen
        // x ≥ 0, counting from −50. Example: startX = −250 and a 108 px unit reach −34 after two
        // steps, then 74, so the result is −48 with screen x 74.
        startScreenXCor = (int)startX;
        int i = -50;
        for (; i < 51; i++)
        {
            if (startScreenXCor >= 0)
            {
                break;
            }
            startScreenXCor += unitGridPixels;
        }
        return i;
    }
    private int getGUIYCor(ref int startGUIYCor)
    {
        // Walks down from the top grid line, numbered 50, to the first one at or below
        // Screen.height. It then converts that screen y to GUI y, whose origin is at the top.
        startGUIYCor = (int)gridLine.points2[201].y;
        int i = 50;
        for (; i > -51; i--)
        {
            if (startGUIYCor <= Screen.height)
            {
                break;
            }
            startGUIYCor -= unitGridPixels;
        }
        startGUIYCor = Screen.height - startGUIYCor;
        return i;
    }
    /// <summary>
    /// Makes the links agree with the vertex types. Hinge vertices hinge every member, and
    /// rotation-restraining supports become their hinged counterparts (clamped to hinged, sliding
    /// to movable hinged). HingeFreeEnd vertices keep their free links. FreeEnd vertices free every
    /// member and lose their support.
    /// </summary>
    public void screenMemberLink()
    {
        // Inline detail: for Hinge vertices every member link becomes hinged and supports that
        // restrain rotation are replaced.
        foreach (DrawVertex tempVertex in m_drawVertices.vertices)
        {
            if (tempVertex.vertexType == VertexType.Hinge)
            {
                foreach (DrawMember member in tempVertex.members)
                {
                    tempVertex.setCurrentLinkInMember(member, MemberLink.Hinged);
                }
                switch (tempVertex.supportType)
                {
                    case SupportType.ClampedSupport:
                        tempVertex.supportType = SupportType.HingedSupport;
                        break;
                    case SupportType.SlidingXSupport:
                        tempVertex.supportType = SupportType.MovableHingedXSupport;
                        break;
                    case SupportType.SlidingYSupport:
                        tempVertex.supportType = SupportType.MovableHingedYSupport;
                        break;
                }
            }
            else if (tempVertex.vertexType == VertexType.HingeFreeEnd)
            {
                // Links already free stay free; all others become hinged. The supports are
                // converted the same way as for Hinge vertices.
                foreach (DrawMember member in tempVertex.members)
                {
                    if (tempVertex.findCurrentLinkInMember(member) != MemberLink.Free)
                    {
                        tempVertex.setCurrentLinkInMember(member, MemberLink.Hinged);
                    }
                }
                switch (tempVertex.supportType)
                {
                    case SupportType.ClampedSupport:
                        tempVertex.supportType = SupportType.HingedSupport;
                        break;
                    case SupportType.SlidingXSupport:
                        tempVertex.supportType = SupportType.MovableHingedXSupport;
                        break;
                    case SupportType.SlidingYSupport:
                        tempVertex.supportType = SupportType.MovableHingedYSupport;
                        break;
                }
            }
            else if (tempVertex.vertexType == VertexType.FreeEnd)
            {
                // Every link is freed and the support is removed.
                foreach (DrawMember member in tempVertex.members)
                {
                    tempVertex.setCurrentLinkInMember(member, MemberLink.Free);
                }
                tempVertex.supportType = SupportType.NoSupport;
            }
        }
        // Redraw so the changed supports and links show at once.
        freshAllLines();
    }

    //the level of static functions
    //store the text into the dropdown
    public static bool removeTextInDropdown(Dropdown dropdown,string text)
    {
        // Removes the first option with exactly this text. Returns false and changes nothing when
        // there is none.
        int index = getOptionIndex(dropdown, text);
        if (index == -1)
        {
            return false;
        }
        dropdown.options.RemoveAt(index);
        return true;
    }
    public static int getOptionIndex(Dropdown dropdown,string text)
    {
        // Linear search on exact text match. The first match wins, and −1 means no match.
        int index = 0;
        foreach (Dropdown.OptionData data in dropdown.options)
        {
            if (data.text == text)
            {
                return index;
            }
            index++;
        }
        return -1;
    }
    public static void setValueInDropdown(Dropdown dropdown, string text)
    {
        // The caption is set to the text directly, so it shows even when the index lookup finds no
        // option.
        dropdown.value = getOptionIndex(dropdown, text);
        dropdown.captionText.text = text;
    }

    public void saveFile(string fileName)
    {
        // Writes the model to a new XML file in persistent storage. The name uses the current time
        // as a Windows file time, so each save creates a separate file. The user's name for the
        // save goes into the FileName attribute.
        XmlDocument xmlDoc = new XmlDocument();

        string data = System.DateTime.Now.ToFileTime().ToString();
        string filePath = Application.persistentDataPath + "//1." + data + ".xml";

        XmlElement root = xmlDoc.CreateElement("SaveFile");
        root.SetAttribute("FileName", fileName);
        root.SetAttribute("Date", data);

        // Sections are written in a fixed order: vertices, members, vertex loads, member loads.
        // Each object fills its own element and receives the collection it needs to refer to other
        // items.
        XmlElement vertices = xmlDoc.CreateElement("Vertices");
        root.AppendChild(vertices);
        foreach (DrawVertex vertex in drawVertices.vertices)
        {
            XmlElement element = xmlDoc.CreateElement("Vertex");
            vertices.AppendChild(vertex.saveXmlNode(element, drawMembers));
        }

        XmlElement members = xmlDoc.CreateElement("Members");
        root.AppendChild(members);
        foreach (DrawMember member in drawMembers.members)
        {
            XmlElement element = xmlDoc.CreateElement("Member");
            members.AppendChild(member.saveXmlNode(element, drawVertices));
        }

        //VertexLoad(vertexno,type,forcex,forcey,moment)
        XmlElement vertexLoads = xmlDoc.CreateElement("VertexLoads");
        root.AppendChild(vertexLoads);
        foreach (VertexLoad load in drawVertices.loads)
        {
            XmlElement element = xmlDoc.CreateElement("VertexLoad");
            vertexLoads.AppendChild(load.saveXmlNode(element, drawVertices));
        }
        //MemberLoad(gameObject,memberno,type,paras)
        XmlElement memberLoads = xmlDoc.CreateElement("MemberLoads");
        root.AppendChild(memberLoads);
        foreach (MemberLoad load in drawMembers.loads)
        {
            XmlElement element = xmlDoc.CreateElement("MemberLoad");
            memberLoads.AppendChild(load.saveXmlNode(element, drawMembers));
        }

        // The root is attached last, after all sections are built, then the document is saved.
        xmlDoc.AppendChild(root);
        xmlDoc.Save(filePath);

        // Constructing the alert shows the success message.
        new AlertContainer("保存文件成功", false);
    }
    public void loadFile(string fileName)
    {
        //new file
        NewBtnCtrl.newBtnCtrl.confirmBtnClicked2();

        // The model is first reset through the new-file button's confirm handler. With XmlResolver
        // set to null, external resources referenced by the file are not fetched.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        // fileName is appended directly to the storage path, so it must begin with its own
        // separator.
        string filePath = Application.persistentDataPath + fileName;
        xmlDoc.Load(filePath);

        //Vertex
        XmlNodeList vertexnodelist = xmlDoc.SelectSingleNode("SaveFile/Vertices").ChildNodes;
        // Vertices are created first because members look up their end vertices by reference, and
        // loads need both vertices and members.
        int count = vertexnodelist.Count;
        for (int i = 0; i < count; i++)
        {
            drawVertices.add(new DrawVertex(vertexnodelist[i]));
        }

        //Member
        XmlNodeList membernodelist = xmlDoc.SelectSingleNode("SaveFile/Members").ChildNodes;
        count = membernodelist.Count;
        for (int i = 0; i < count; i++)
        {
            // Members refer to the vertices already loaded.
            drawMembers.add(new DrawMember(membernodelist[i], drawVertices));
        }

        //VertexLoad
        XmlNodeList vertexLoadsList = xmlDoc.SelectSingleNode("SaveFile/VertexLoads").ChildNodes;
        count = vertexLoadsList.Count;
        for (int i = 0; i < count; i++)
        {
            drawVertices.addLoad(new VertexLoad(vertexLoadsList[i], drawVertices));
        }

        //MemberLoad
        XmlNodeList memberLoadsList = xmlDoc.SelectSingleNode("SaveFile/MemberLoads").ChildNodes;
        count = memberLoadsList.Count;
        for (int i = 0; i < count; i++)
        {
            drawMembers.addLoad(new MemberLoad(memberLoadsList[i],drawMembers));
        }

        //index represents vertices
        for (int i = 0; i < vertexnodelist.Count; i++)
        {
            // Second pass over the vertices: member links can only be attached once all members
            // exist. Position i in the vertex list is assumed to match node i in the file.
            drawVertices.vertices[i].setMembersWithXml(vertexnodelist[i], drawMembers);
        }

        // Redraw the loaded model, then confirm the load with an alert.
        freshAllLines();
        new AlertContainer("打开文件成功", false);
    }
}
