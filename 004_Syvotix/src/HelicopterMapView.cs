/*
 * Runs the helicopter mission-select screen. Each frame, Tick reads keyboard, gamepad and
 * on-screen arrow input. It either flies the helicopter over the globe through a
 * HelicopterDeployment, or steps a focus cursor through a grid of region cards. Draw, an IMGUI
 * pass, renders that grid, or else the globe with three mission buttons and a briefing card. Draw
 * records its column count, so Tick's grid stepping matches what was last drawn. Fields such as
 * choosingRegion, focusedRegion, touchMove and scrollToFocusedRegion carry state between Tick and
 * Draw, and Dispose releases the earth scene and any generated textures.
 */
using System.Collections.Generic;
using System.Linq;
using Syvotix.Campaign;
using Syvotix.Progression;
using UnityEngine;
using UnityEngine.InputSystem;
namespace Syvotix
{
 public sealed class HelicopterMapView
 {
  readonly HelicopterDeployment flight;
  /// <summary>
  /// Region indices accepted by SetConquestRegionFlags; they are passed unchanged to the earth
  /// scene when the globe is drawn.
  /// </summary>
  readonly HashSet<int> conquestFlags = new();
  Texture2D map;
  /// <summary>
  /// Two 48x24 sprites built by CreatePixels; they differ only in the start and length of one
  /// stripe on row 20.
  /// </summary>
  readonly Texture2D[] helicopter = new Texture2D[2];
  readonly HelicopterEarthScene earthScene;
  bool conquestFaction, choosingRegion;
  readonly bool testMapSelection;
  /// <summary>
  /// touchMove is written by the on-screen arrow buttons in Draw and consumed, then zeroed, by the
  /// next Tick.
  /// </summary>
  Vector2 briefingScroll, touchMove, regionScroll;
  /// <summary>
  /// navigationX/navigationY hold the direction of the last grid step; drawnRegionColumns stays
  /// zero until the first Draw.
  /// </summary>
  int focusedRegion, navigationX, navigationY, drawnRegionColumns;
  /// <summary>
  /// Unscaled time before which a held direction may not step the grid again.
  /// </summary>
  float nextNavigationTime;
  /// <summary>
  /// Raised whenever focus or layout changes; the next Draw of the grid consumes it by scrolling
  /// the focused row into view.
  /// </summary>
  bool scrollToFocusedRegion;
  /// <summary>
  /// Negative means unlocked; otherwise FlyTo rejects other missions, Tick pulls the flight back
  /// and the region list cannot open.
  /// </summary>
  readonly int lockedMission;

  public void SetCampaignFaction(bool conquest) => conquestFaction = conquest;
  public void SetConquestRegionFlags(IEnumerable<int> regions)
  {
    conquestFlags.Clear();
    // A null sequence counts as empty; indices outside 0..22 are dropped and duplicates collapse
    // in the set.
    foreach (int r in regions ?? System.Array.Empty<int>()) if (r>=0&&r<23) conquestFlags.Add(r);
  }
  public int SelectedIndex => flight.SelectedIndex;
  public bool AtDestination => flight.AtDestination;
  public bool ChoosingRegion => choosingRegion;
  public bool TestMapSelection => testMapSelection;
  public int FocusedRegionIndex => focusedRegion;
  /// <summary>
  /// Before any Draw has run, the count is estimated from the screen size instead.
  /// </summary>
  public int RegionColumnCount =>
    drawnRegionColumns > 0 ? drawnRegionColumns : ColumnsForScreen(Screen.width,Screen.height);
  public static int ColumnsForWidth(float width) => width >= 850f ? 3 : 2;
  /// <summary>
  /// Width is rescaled to a 720-pixel-tall reference, with the scale clamped to 0.6..2.5. A
  /// 1920x1080 screen gives scale 1.5 and width 1280, so 3 columns; a 1000x1600 screen gives scale
  /// 2.22 and width 450, so 2.
  /// </summary>
  public static int ColumnsForScreen(float width,float height) =>
    ColumnsForWidth(width/Mathf.Clamp(height/720f,0.6f,2.5f));
  public bool FlyTo(int index)
  {
    // The lock is checked first, so a locked view never starts another flight.
    if (lockedMission >= 0 && index != lockedMission) return false;
    if (!flight.FlyTo(index)) return false;
    // On success the grid cursor follows the new region and any open region list closes.
    focusedRegion = flight.SelectedRegion; CloseRegions(); return true;
  }
  public bool SelectTestMap(int index) => testMapSelection && FlyTo(index);

  public HelicopterMapView(int index,bool testMapSelection=true,int lockedMission=-1,int originIndex=-1)
  {
    this.lockedMission = lockedMission;
    // With an origin, the helicopter starts there and is then sent toward index; without one, it
    // starts already on index.
    flight = new HelicopterDeployment(originIndex >= 0 ? originIndex : index);
    if (originIndex >= 0) flight.FlyTo(index);
    focusedRegion = flight.SelectedRegion; this.testMapSelection = testMapSelection;
    // In test mode the first opening of the grid scrolls straight to the focused region.
    choosingRegion = false; scrollToFocusedRegion = testMapSelection;
    earthScene = new HelicopterEarthScene();
  }
  /// <summary>
  /// Returns true only on a frame where the helicopter has arrived and confirm is pressed; every
  /// other path returns false.
  /// </summary>
  public bool Tick()
  {
   var k=MvpInput.MenuKeyboard;
   if(!choosingRegion) earthScene.TickInput(Time.unscaledDeltaTime);
   // The toggle consumes the whole frame, so no movement or confirm is read alongside it.
   if(k?.tabKey.wasPressedThisFrame == true ||
    Gamepad.all.Any(pad=>MvpInput.IsMenuGamepad(pad)&&pad.buttonNorth.wasPressedThisFrame))
   {
    if(choosingRegion) CloseRegions(); else OpenRegions(); return false;
   }
   if(choosingRegion)
   {
    NavigateRegions(ReadMovement(k),Time.unscaledTime);
    if(ConfirmPressed(k)) ChooseRegion(focusedRegion);
    return false;
   }
   // The summed key, stick and touch input passes through the earth scene before it moves the
   // flight. touchMove is cleared so a held arrow button only drives the frame after Draw set it.
   Vector2 movement=earthScene.SurfaceControls(touchMove+ReadMovement(k));
   touchMove=Vector2.zero; flight.Advance(movement,Time.unscaledDeltaTime);
   // With a lock, any drift of the selection is undone every frame.
   if(lockedMission>=0 && flight.SelectedIndex!=lockedMission) flight.FlyTo(lockedMission);
   return AtDestination && ConfirmPressed(k);
  }
  /// <summary>
  /// Screen-style axes are used: positive y means down, so stick and d-pad y are negated. Sources
  /// are summed without clamping, so D plus a full right stick gives x=2.
  /// </summary>
  static Vector2 ReadMovement(Keyboard k)
  {
   Vector2 move=Vector2.zero;
   if(k!=null)
   {
    move.x+=(k.rightArrowKey.isPressed||k.dKey.isPressed?1:0)-(k.leftArrowKey.isPressed||k.aKey.isPressed?1:0);
    move.y+=(k.downArrowKey.isPressed||k.sKey.isPressed?1:0)-(k.upArrowKey.isPressed||k.wKey.isPressed?1:0);
   }
   foreach(Gamepad pad in Gamepad.all)
    if(MvpInput.IsMenuGamepad(pad)){Vector2 value=pad.leftStick.ReadValue()+pad.dpad.ReadValue();move+=new Vector2(value.x,-value.y);}
   return move;
  }
  /// <summary>
  /// &amp;&amp; binds tighter than ||, so gamepads are still checked when there is no keyboard.
  /// </summary>
  static bool ConfirmPressed(Keyboard k)=>k!=null&&(k.enterKey.wasPressedThisFrame||k.spaceKey.wasPressedThisFrame)||
   Gamepad.all.Any(pad=>MvpInput.IsMenuGamepad(pad)&&pad.buttonSouth.wasPressedThisFrame);
  /// <summary>
  /// Reading this has side effects: while the region list is open, a back press closes it and
  /// reports false; only otherwise does back reach the caller.
  /// </summary>
  public bool BackPressed
  {
   get{if(!MvpInput.MenuBackPressed) return false; if(choosingRegion){CloseRegions();return false;} return true;}
  }

  /// <summary>
  /// With a lock, opening is refused outright and no state changes.
  /// </summary>
  void OpenRegions(){ if(lockedMission>=0)return; choosingRegion=true; focusedRegion=flight.SelectedRegion; scrollToFocusedRegion=true; ResetNavigation(); touchMove=Vector2.zero; }
  void CloseRegions(){ choosingRegion=false; ResetNavigation(); touchMove=Vector2.zero; }
  void ResetNavigation(){ navigationX=0; navigationY=0; nextNavigationTime=0f; }
  /// <summary>
  /// If the flight rejects the region, focus and the open list stay as they were.
  /// </summary>
  void ChooseRegion(int region){if(!flight.FlyToRegion(region))return;focusedRegion=region;CloseRegions();}
  /// <summary>
  /// Steps the focused card one cell per press, with auto-repeat while input is held. Axis
  /// magnitudes below 0.55 count as neutral.
  /// </summary>
  void NavigateRegions(Vector2 movement,float now)
  {
   int horizontal=Mathf.Abs(movement.x)>=0.55f?(movement.x>0f?1:-1):0;
   int vertical=Mathf.Abs(movement.y)>=0.55f?(movement.y>0f?1:-1):0;
   // On a diagonal, only the dominant axis is kept; an exact tie keeps the horizontal step.
   if(horizontal!=0&&vertical!=0){if(Mathf.Abs(movement.y)>Mathf.Abs(movement.x))horizontal=0;else vertical=0;}
   // Releasing input resets the repeat state, so the next press steps at once.
   if(horizontal==0&&vertical==0){ResetNavigation();return;}
   bool newDirection=horizontal!=navigationX||vertical!=navigationY;
   if(!newDirection&&now<nextNavigationTime)return;
   // A new direction steps immediately and then waits 0.35 s; a held direction then repeats every
   // 0.14 s.
   navigationX=horizontal;navigationY=vertical;nextNavigationTime=now+(newDirection?.35f:.14f);
   int count=CampaignCatalog.Regions.Count,columns=RegionColumnCount,next=focusedRegion;
   // Horizontal moves run through the linear index, wrapping from a row's end to the next row's
   // start. Vertical moves stop at the first row, and downward moves land on the last card when
   // the row below is short. With 23 cards in 3 columns, down from 20 gives min(23,22)=22, and
   // down from 18 gives 21.
   if(horizontal!=0)next=Mathf.Clamp(next+horizontal,0,count-1);
   else if(vertical<0&&next>=columns)next-=columns;
   else if(vertical>0&&next/columns<(count-1)/columns)next=Mathf.Min(next+columns,count-1);
   if(next==focusedRegion)return;focusedRegion=next;scrollToFocusedRegion=true;
  }

  /// <summary>
  /// map stays null unless CreatePixels ran; Unity's bool conversion skips null or destroyed
  /// textures.
  /// </summary>
  public void Dispose(){ earthScene.Dispose(); if(map)Object.Destroy(map); foreach(var t in helicopter)if(t)Object.Destroy(t); }

  public void Draw(PrototypeGameSession session,float width,float height,GUIStyle title,GUIStyle label,GUIStyle button)
  {
   // Columns follow the width passed in; a change forces a rescroll, since the focused card's row
   // moves.
   int previousColumns = drawnRegionColumns;
   drawnRegionColumns = ColumnsForWidth(width);
   if (previousColumns != drawnRegionColumns) scrollToFocusedRegion = true;
   Fill(new Rect(0,0,width,height),new Color(.025f,.045f,.075f));
   GUI.Label(new Rect(30,22,width-235,43), testMapSelection ? session.Text("ТЕСТОВЫЙ ВЫБОР · 69 КАРТ","TEST MAP SELECT · 69 MAPS") : session.Text("ВЕРТОЛЁТ · ВЫБОР МИССИИ","HELICOPTER · MISSION SELECT"), title);
   if(GUI.Button(new Rect(width-190,24,158,38),testMapSelection?session.Text("69 КАРТ · Tab / Y","69 MAPS · Tab / Y"):session.Text("РЕГИОНЫ · Tab / Y","REGIONS · Tab / Y"),button))
    if(choosingRegion) CloseRegions(); else OpenRegions();
   if(choosingRegion)
   {
    GUI.Label(new Rect(32,72,width-64,28), testMapSelection ? session.Text("Все 23 региона открыты для теста · Выберите регион или кнопку любой карты","All 23 regions are available for testing · Choose a region or any mission button"):session.Text("Стрелки / стик — регион · Enter / A — выбрать · Esc / B — назад","Arrows / stick — region · Enter / A — select · Esc / B — back"),label);
    Rect scroll=new Rect(32,112,width-64,height-190);
    int columns=RegionColumnCount;
    // 24 pixels are reserved for the scrollbar and margins.
    float cardWidth=(scroll.width-24)/columns;
    // Ceiling division: 23 cards in 3 columns make 8 rows.
    int rows=(CampaignCatalog.Regions.Count+columns-1)/columns;
    float cardHeight=testMapSelection?128:100;
    if(scrollToFocusedRegion)
    {
      // Scrolls only as far as needed to show the focused row; the 10-pixel term is the gap below
      // each card. With cardHeight 100, view height 400 and the focus on row 5, the top is 500;
      // 590 exceeds 400, so the scroll becomes 190 before clamping.
      float focusedTop=(focusedRegion/columns)*cardHeight;
      if(focusedTop<regionScroll.y)regionScroll.y=focusedTop;
      else if(focusedTop+cardHeight-10>regionScroll.y+scroll.height)regionScroll.y=focusedTop+cardHeight-10-scroll.height;
      regionScroll.y=Mathf.Clamp(regionScroll.y,0,Mathf.Max(0,rows*cardHeight-scroll.height));
      scrollToFocusedRegion=false;
    }
    regionScroll=GUI.BeginScrollView(scroll,regionScroll,new Rect(0,0,scroll.width-20,rows*cardHeight));
    for(int r=0;r<CampaignCatalog.Regions.Count;r++)
    {
     // Each region owns three consecutive map indices, r*3 to r*3+2; done counts how many of them
     // are completed.
     var region=CampaignCatalog.Regions[r]; int done=0; for(int m=0;m<3;m++) if(session.Run.HasCompletedMap(r*3+m)) done++;
     string text=region.Id+"  "+HelicopterMapText.RegionTitle(r,session.Russian)+"\n"+HelicopterMapText.RegionLocation(r,session.Russian)+"  ·  "+done+"/3";
     Color previous=GUI.backgroundColor; GUI.backgroundColor=r==focusedRegion?new Color(1f,.75f,.2f):Color.white;
     float x=(r%columns)*cardWidth,y=(r/columns)*cardHeight;
     // Test-mode cards are shorter (78), leaving room for the row of map buttons at y+84.
     if(GUI.Button(new Rect(x,y,cardWidth-8,testMapSelection?78:90),text,new GUIStyle(button){wordWrap=true,fontSize=14})) ChooseRegion(r);
     if(testMapSelection)
     {
      float mapWidth=(cardWidth-16)/3; for(int slot=0;slot<3;slot++)
      {
       int map=r*3+slot; GUI.backgroundColor=map==SelectedIndex?new Color(1f,.75f,.2f):Color.white;
       string name=CampaignCatalog.PlayableLevelIds[map];
       // SelectTestMap flies there and closes the list, so the globe shows on the next pass.
       if(GUI.Button(new Rect(x+slot*mapWidth,y+84,mapWidth-4,32),name,button)) SelectTestMap(map);
      }
     }
     GUI.backgroundColor=previous;
    }
    GUI.EndScrollView();
    if(GUI.Button(new Rect(32,height-60,200,40),session.Text("К выбранной высадке","Back to landing sites"),button)) CloseRegions();
    if(testMapSelection)
     GUI.Label(new Rect(250,height-64,width-285,48),session.Text("Стрелки / стик — регион · Enter / A — выбрать. Тестовый доступ не отмечает карты пройденными.","Arrows / stick — region · Enter / A — select. Test access does not mark missions completed."),new GUIStyle(label){fontSize=12,wordWrap=true});
    // Returning here keeps the globe and footer from drawing under the grid.
    return;
   }
   var reg=CampaignCatalog.GetRegion(CampaignCatalog.GetLevel(CampaignCatalog.PlayableLevelIds[SelectedIndex]).RegionId);
   GUI.Label(new Rect(32,68,width-64,30),reg.Id+" · "+HelicopterMapText.RegionTitle(flight.SelectedRegion,session.Russian)+" · "+HelicopterMapText.RegionLocation(flight.SelectedRegion,session.Russian),label);
   // From 1000 pixels wide, the globe panel takes the left 65% and the briefing sits beside it;
   // narrower screens stack them.
   bool side=width>=1000; float panelWidth=side?width*.65f-32:width-64;
   // The globe rect is 4:3. At 1280x720, panelWidth is 800, the diameter is min(534,600)=534 and
   // the rect is 712 wide.
   float globeDiameter=Mathf.Min(side?height-186:height*.43f,panelWidth*.75f);
   float w=globeDiameter*4/3;
   Rect globe=new Rect(side?32:(width-w)*.5f,104,w,globeDiameter);
   // The viewport is set before drawing, so pointer input maps onto this frame's globe rect.
   earthScene.SetInputViewport(globe,width,height);
   earthScene.Draw(globe,flight.Position,session.Run.CompletedMapIndices,conquestFlags);
   float controlSize=Mathf.Min(38,(globe.width-24)/8);
   GUIStyle controlStyle=new GUIStyle(button){fontSize=12};
   if(GUI.Button(new Rect(globe.x+8,globe.y+8,controlSize,28),"−",controlStyle))earthScene.ZoomBy(1/1.3f);
   if(GUI.Button(new Rect(globe.x+12+controlSize,globe.y+8,controlSize,28),"+",controlStyle))earthScene.ZoomBy(1.3f);
   // The focus and overview buttons share whatever width remains after the two zoom buttons and
   // padding.
   float focusSize=Mathf.Min(162,(globe.width-controlSize*2-32)*.58f);
   float overviewSize=Mathf.Min(126,globe.width-controlSize*2-focusSize-32);
   if(GUI.Button(new Rect(globe.x+16+controlSize*2,globe.y+8,focusSize,28),session.Text("К выбранному месту","Selected place"),controlStyle))earthScene.FocusRegion(flight.SelectedRegion,true);
   if(GUI.Button(new Rect(globe.x+20+controlSize*2+focusSize,globe.y+8,overviewSize,28),session.Text("Обзор","Overview"),controlStyle))earthScene.Overview();
   if(GUI.Button(new Rect(globe.x+8,globe.yMax-31,32,25),"↶",controlStyle))earthScene.RotateBy(-20);
   if(GUI.Button(new Rect(globe.x+44,globe.yMax-31,32,25),"↷",controlStyle))earthScene.RotateBy(20);
   GUI.Label(new Rect(globe.x+82,globe.yMax-29,globe.width-90,25),session.Text("Вращение: ПКМ · Q/E · LB/RB · два пальца","Rotate: RMB · Q/E · LB/RB · two fingers"),new GUIStyle(label){fontSize=10});
   for(int m=flight.SelectedRegion*3;m<flight.SelectedRegion*3+3;m++)
   {
    // The three buttons sit 32 pixels above the projected node, shifted −66, 0 and +66 by slot,
    // and clamped inside the globe.
    var v=earthScene.Project(globe,HelicopterDeployment.Node(m)); int j=m%3-1;
    float x=Mathf.Clamp(v.x+j*66,globe.x+36,globe.xMax-36),y=Mathf.Clamp(v.y-32,globe.y+58,globe.yMax-44);
    // A leader line is drawn only when the node projects inside the globe. The GUI matrix is
    // rotated to lay a 1-pixel line from button to node, then restored.
    if(globe.Contains(v))
    {
     var matrix=GUI.matrix;
     var direction=v-new Vector2(x,y);
     GUIUtility.RotateAroundPivot(Mathf.Atan2(direction.y,direction.x)*Mathf.Rad2Deg,new Vector2(x,y));
     Fill(new Rect(x,y,direction.magnitude,1),new Color(.83f,.77f,.58f));
     GUI.matrix=matrix;
    }
    bool done=session.Run.HasCompletedMap(m);bool chosen=m==SelectedIndex;
    Color previous=GUI.backgroundColor;GUI.backgroundColor=chosen?new Color(1f,.75f,.2f):(done?new Color(.3f,.9f,.55f):Color.white);
    // A newly chosen mission starts its briefing scrolled to the top.
    if(GUI.Button(new Rect(x-26,y-16,52,30),(m%3+1)+(done?" ✓":""),controlStyle)){FlyTo(m);briefingScroll=Vector2.zero;}
    GUI.backgroundColor=previous;
   }
   Rect card=side?new Rect(globe.xMax+18,104,width-globe.xMax-50,height-192):new Rect(32,globe.yMax+10,width-64,height-globe.yMax-108);
   DrawMissionCard(session,card,label);
   float footerY=height-64;
   if(GUI.Button(new Rect(32,footerY,176,42),session.Text("Главное меню","Main menu"),button))session.ExitDeployment();
   // Deploy stays disabled while in flight; the previous enabled state is restored afterwards.
   bool wasEnabled=GUI.enabled;GUI.enabled=AtDestination;
   if(GUI.Button(new Rect(width-280,footerY,248,42),AtDestination?session.Text("ВЫСАДИТЬСЯ","DEPLOY"):session.Text("В ПОЛЁТЕ…","IN FLIGHT…"),button))session.DeploySelectedMission(SelectedIndex);
   GUI.enabled=wasEnabled;
   // Held arrows write touchMove, which the next Tick adds to the movement and then clears.
   if(MvpInput.ShowTouchControls && width>=680)
   {
    float controlsX=226;
    if(GUI.RepeatButton(new Rect(226,footerY,36,36),"◀",controlStyle)) touchMove.x=-1;
    if(GUI.RepeatButton(new Rect(controlsX+40,footerY,36,36),"▶",controlStyle)) touchMove.x=1;
    if(GUI.RepeatButton(new Rect(controlsX+80,footerY,36,36),"▲",controlStyle)) touchMove.y=-1;
    if(GUI.RepeatButton(new Rect(controlsX+120,footerY,36,36),"▼",controlStyle)) touchMove.y=1;
   }
  }
  void DrawMissionCard(PrototypeGameSession session,Rect card,GUIStyle label)
  {
   // Cards shorter than 60 pixels are skipped entirely.
   if(card.height<60)return;
   Fill(card,new Color(.08f,.13f,.19f));
   var anchor=CampaignEarthAtlas.Regions[flight.SelectedRegion];
   var cardStyle=new GUIStyle(label){fontSize=14,wordWrap=true};
   string place=anchor.Fictional
    ? session.Text(anchor.LocationCaption,"Meridian Island · South Pacific · fictional island")
    : HelicopterMapText.RegionLocation(flight.SelectedRegion,session.Russian);
   var briefing=CampaignMissionBriefings.Get(SelectedIndex);
   string text=HelicopterMapText.LevelTitle(SelectedIndex,session.Russian)+"\n"+
               place+"\n"+
               session.Text(conquestFaction?"ЗАХВАТИТЬ МИР":"СПАСТИ МИР",
                            conquestFaction?"CONQUER THE WORLD":"SAVE THE WORLD")+"\n\n"+
               briefing.Description(session.Russian,conquestFaction)+"\n\n"+
               session.Text("Цели:","Objectives:")+"\n• "+string.Join("\n• ",briefing.Objectives(session.Russian,conquestFaction))+"\n\n"+
               session.Text("Полная зачистка обычных противников — добровольная дополнительная задача.",
                            "Clearing every ordinary opponent is an optional extra objective.")+"\n\n"+
               session.Text("Колесо / pinch — масштаб. Перетаскивание — обзор. Геймпад: триггеры — масштаб, правый стик — обзор, нажатие правого стика — весь мир.",
                            "Wheel / pinch: zoom. Drag: pan. Gamepad: triggers zoom, right stick pans, right stick click restores overview.");
   Rect scrollArea=new Rect(card.x+12,card.y+10,card.width-24,card.height-20);
   float contentWidth=Mathf.Max(80,scrollArea.width-20);
   // The text height is measured at the content width so the scroll view covers the whole
   // briefing.
   float contentHeight=cardStyle.CalcHeight(new GUIContent(text),contentWidth)+12;
   briefingScroll=GUI.BeginScrollView(scrollArea,briefingScroll,
                                      new Rect(0,0,contentWidth,contentHeight));
   GUI.Label(new Rect(0,0,contentWidth,contentHeight),text,cardStyle);
   GUI.EndScrollView();
  }
  /// <summary>
  /// Tints Unity's white texture to paint a solid rectangle, then restores GUI.color.
  /// </summary>
  static void Fill(Rect rect, Color color) { var c=GUI.color; GUI.color=color; GUI.DrawTexture(rect,Texture2D.whiteTexture); GUI.color=c; }

  /// <summary>
  /// Builds a 256x144 point-filtered map texture and two helicopter sprites.
  /// </summary>
  void CreatePixels()
  {
   const int w=256,h=144; map=new Texture2D(w,h,TextureFormat.RGBA32,false){filterMode=FilterMode.Point,wrapMode=TextureWrapMode.Clamp};
   var pixels=new Color32[w*h];
   // Writes outside the texture are silently clipped.
   void Pixel(int x,int y,Color32 c){if(x>=0&&x<w&&y>=0&&y<h)pixels[x+y*w]=c;}
   for(int y=0;y<h;y++)for(int x=0;x<w;x++)
   {
    // Land lies between a wavy horizon and a wavy lower edge, green left of x=132 and brown to its
    // right. n (0..8) adds a per-pixel dither.
    float horizon=17+Mathf.Sin(x*.057f)*10+Mathf.Sin(x*.13f)*4;
    bool land=y>horizon&&y<130-Mathf.Sin(x*.04f)*8&&x>11&&x<245;
    int n=(x*17+y*31)%9;
    pixels[x+y*w]=land?(x<132?new Color32((byte)(50+n),(byte)(81+n),(byte)(57+n),255):new Color32((byte)(127+n),(byte)(93+n),(byte)(57+n),255)):new Color32((byte)(20+n/2),(byte)(52+n),(byte)(77+n),255);
    if(land&&(x*13+y*23)%157==0)pixels[x+y*w]=new Color32(31,49,38,255);
   }
   var route=new Color32(177,148,99,255);
   // Route segments join nodes 0 to 5. Node y is flipped so larger values land lower, and a node
   // at x=1 maps to column 256, which Pixel clips.
   for(int s=0;s<5;s++){Vector2 a=HelicopterDeployment.Node(s),b=HelicopterDeployment.Node(s+1);for(int j=0;j<=80;j++){var p=Vector2.Lerp(a,b,j/80f);int px=Mathf.RoundToInt(p.x*w),py=(h-1)-Mathf.RoundToInt(p.y*h);Pixel(px,py,route);Pixel(px+1,py,route);}}
   // Each of the six nodes gets five small huts in a zigzag, each with a dark base row and a
   // yellow window pixel.
   for(int r=0;r<6;r++){Vector2 n=HelicopterDeployment.Node(r);int px=Mathf.RoundToInt(n.x*w),py=(h-1)-Mathf.RoundToInt(n.y*h);for(int i=0;i<5;i++){int sx=px-14+i*7,sy=py-12+(i%2)*24;for(int x=0;x<6;x++)for(int y=0;y<7;y++)Pixel(sx+x,sy+y,new Color32(100,83,66,255));for(int x=0;x<8;x++)Pixel(sx+x-1,sy+7,new Color32(48,50,56,255));Pixel(sx+2,sy+4,new Color32(243,199,89,255));}}
   map.SetPixels32(pixels);map.Apply();
   for(int variant=0;variant<2;variant++)
   {
    var t=new Texture2D(48,24,TextureFormat.RGBA32,false){filterMode=FilterMode.Point};
    var p=new Color32[48*24];
    void Box(int x,int y,int bw,int bh,Color32 c){for(int yy=y;yy<y+bh;yy++)for(int xx=x;xx<x+bw;xx++)if(xx>=0&&xx<48&&yy>=0&&yy<24)p[xx+yy*48]=c;}
    var dark=new Color32(28,36,43,255);
    var olive=new Color32(95,118,78,255);
    var yellow=new Color32(230,182,56,255);
    Box(15,7,22,10,dark);Box(17,8,19,8,olive);Box(29,9,7,6,new Color32(119,206,220,255));Box(17,11,8,4,yellow);
    Box(3,12,15,3,dark);Box(2,12,4,7,olive);Box(5,13,12,2,olive);Box(9,17,1,6,dark);Box(6,19,7,1,yellow);
    Box(24,17,2,3,dark);Box(variant==0?6:12,20,variant==0?39:27,1,new Color32(205,217,207,255));
    Box(19,4,2,4,dark);Box(32,4,2,4,dark);Box(15,3,25,2,new Color32(146,158,163,255));Box(36,8,3,3,olive);
    t.SetPixels32(p);t.Apply();helicopter[variant]=t;
   }
  }
 }
}
