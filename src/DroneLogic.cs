/*
 * Drives the on-screen view of one drone from its Drone data. While the game is in space, on a
 * station or in a non-space mini-scene, it advances the drone's movement each frame, places and
 * turns the sprite, toggles the shield, drive jets and thrusters, shows the selection or target
 * frame with the name label, and draws module effects. ThisDrone must be assigned before Start,
 * which reads its angle, and the Inspector references checked in OnEnable must be set or the
 * component disables itself. A drone whose armor reaches zero leaves MainDataModel and its object
 * is destroyed.
 */
using SqlAdapter;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
internal class DroneLogic : BasicSpaceObject
{
    [SerializeField]
    internal GameObject FrameSprite;

    [SerializeField]
    internal BoxCollider2D Collider2D;

    [SerializeField]
    internal GameObject ShipRenderer;

    [SerializeField]
    internal GameObject ShipText;
    [SerializeField]
    internal GameObject ShieldRenderer;
    [SerializeField]
    internal List<GameObject> ExternalEquipments;
    [SerializeField]
    internal List<LineRenderer> ModulesLineRendererList;
    [SerializeField]
    internal List<ParticleSystem> DriveJetList;
    [SerializeField]
    private SpriteRenderer _standingFlagFrame;
    [SerializeField]
    internal List<Thruster> ShipThrusters;
    /// <summary>
    /// Data model behind this view; Start and Update read its angle, movement, shield, armor and
    /// equipment, and Update only logs a warning while it is null.
    /// </summary>
    internal Drone ThisDrone;
    internal bool SelectedObjectWithHp;
    internal bool SelectedObjectWithShield;
    private Vector2 NextNewPosition;
    /// <summary>
    /// Seconds between wipes of all beam line renderers in Update; 0.01 means the beams are cleared
    /// on nearly every frame and must be redrawn to stay visible.
    /// </summary>
    private float pauseTime = 0.01f;
    private float moduleCooldownTime = 3f;
    private float moduleWorkTime = 1f;
    private bool isWork = true;
    public Vector2 DestinationPoint;
    /// <summary>
    /// Start places the object at CurrentX and CurrentY, and Update then keeps both in step with
    /// the position the movement reports.
    /// </summary>
    public float CurrentX;
    public float CurrentY;
    /// <summary>
    /// Time.time after which the next beam wipe happens.
    /// </summary>
    private float nextTime;
    private int Iteration;
    private float nextTimeAfterWorkTime;
    private Vector2 BasePosition;

    public DroneLogic()
    {
    }

    public Vector2 CurrentPosition
    {
        get
        {
            return new Vector2(CurrentX, CurrentY);
        }
        set
        {
            CurrentX = value.x;
            CurrentY = value.y;
        }
    }

    /// <summary>
    /// Every check runs even after one fails, so each missing reference is logged, and BaseOnEnable
    /// is still called when the component has disabled itself.
    /// </summary>
    private void OnEnable()
    {
        if (!Collider2D)
        {
            Debug.Log("DroneLogic.Collider2D is not set");
            base.enabled = false;
        }
        if (!FrameSprite)
        {
            Debug.Log("DroneLogic.FrameSprite is not set");
            base.enabled = false;
        }
        if (!ShipRenderer)
        {
            Debug.Log("DroneLogic.ShipRenderer is not set");
            base.enabled = false;
        }
        if (!ShipText)
        {
            Debug.Log("DroneLogic.ShipText is not set");
            base.enabled = false;
        }
        if (!ShieldRenderer)
        {
            Debug.Log("DroneLogic.ShieldRenderer is not set");
            base.enabled = false;
        }
        if (this.ExternalEquipments == null || this.ExternalEquipments.Count == 0)
        {
            Debug.Log("DroneLogic.ExternalEquipments is not set");
            base.enabled = false;
        }
        if (this.DriveJetList == null || this.DriveJetList.Count == 0)
        {
            Debug.Log("DroneLogic.DriveJetList is not set");
            base.enabled = false;
        }
        if (this.ShipThrusters == null || this.ShipThrusters.Count == 0)
        {
            Debug.Log("DroneLogic.ShipThrusters is not set");
            base.enabled = false;
        }
        base.BaseOnEnable();
    }

    private void Start()
    {
        transform.position = new Vector3(CurrentX, CurrentY, 3);
        ModulesLineRendererList = new List<LineRenderer>();
        foreach (GameObject externalEquipment in ExternalEquipments)
        {
            // Each entry's line renderers are added in turn, so with one renderer per turret the
            // beam at index i is that of ExternalEquipments[i].
            List<LineRenderer> lineRenderers = externalEquipment.GetComponentsInChildren<LineRenderer>().ToList();
            ModulesLineRendererList.AddRange(lineRenderers);
            if (lineRenderers != null)
            {
                foreach (LineRenderer item in lineRenderers)
                {
                    // Each renderer gets its own new material built from the glow shader, so later
                    // colour changes on one beam do not touch the others.
                    item.material = new Material(Shader.Find("Scifi/Additive Glow"));
                }
            }
        }
        // The frame is sized from the larger collider side plus 0.6 of padding; a collider of 1.2
        // by 2.0 gives a frame scale of 2.6 on both axes.
        var scale = Collider2D.size.x > Collider2D.size.y
            ? Collider2D.size.x
            : Collider2D.size.y;
        FrameSprite.transform.localScale = new Vector2(scale + 0.6f, scale + 0.6f);
        // The frame stays hidden until Update finds the drone selected or targeted.
        FrameSprite.SetActive(false);
        ShipRenderer.transform.rotation = Quaternion.AngleAxis((float)ThisDrone.CurrentAngle, Vector3.forward);
    }

    private void Update()
    {
        if (ThisDrone == null)
        {
            Debug.LogWarning("this drone == null");
            return;
        }

        bool IsFinishPoint = ThisDrone.Move.IsFinishPoint();
        // The shield sprite is visible only while CurrentShield is above zero.
        ShieldRenderer.SetActive(this.ThisDrone.CurrentShield > 0);
        if (ThisDrone.Move != null)
        {
            foreach (ParticleSystem driveJet in DriveJetList)
            {
                // Jets are hidden entirely during warp, and their emission stops once the drone
                // reaches its finish point.
                driveJet.gameObject.SetActive(!ThisDrone.Move.IsWarping);
                driveJet.enableEmission = !IsFinishPoint;
            }
        }
        foreach (Thruster thruster in ShipThrusters)
        {
            thruster.gameObject.SetActive(!IsFinishPoint);
        }
        if (MainController.GameState == GameStateEnum.GameOnSpace
            || MainController.GameState == GameStateEnum.GameOnStation
            || BackgroundMiniScenes.GameStatesWithMiniScenes.Contains(MainController.GameState) && BackgroundMiniScenes.SceneType != LocationTypeEnum.Space)
        {
            if (ThisDrone.StandingNeedUpdate == true)
            {
                ThisDrone.StandingNeedUpdate = false;
            }
            // The destination is refreshed only while the drone is still travelling, so after
            // arrival DestinationPoint keeps the last one.
            if (IsFinishPoint == false)
            {
                DestinationPoint = ThisDrone.Move.CurrentParameter.DestPosition.Get_UnityEngine_Vector2();
            }
            // The wipe runs before ModuleWorkUpdate in the same frame, so beams redrawn there
            // survive this frame's rendering.
            if (Time.time > nextTime)
            {
                foreach (LineRenderer item in ModulesLineRendererList)
                {
                    item.SetVertexCount(0);
                }
                nextTime = Time.time + pauseTime;
            }

            // Movement is advanced first so that the rotation and position set below reflect this
            // frame's step.
            ShipMoveUpdate(this.ThisDrone);

            ShipRenderer.transform.rotation = Quaternion.AngleAxis((float)ThisDrone.CurrentAngle, Vector3.forward);
            // The depth of 3 matches the one Start uses, so the drone stays on the same layer.
            transform.position = new Vector3((float)this.ThisDrone.Move.CurrentParameter.CurrentPosition.x, (float)this.ThisDrone.Move.CurrentParameter.CurrentPosition.y, 3f);
            this.CurrentPosition = new Vector2(transform.position.x, transform.position.y);
            this.CurrentX = this.CurrentPosition.x;
            this.CurrentY = this.CurrentPosition.y;
            // The frame spins continuously at TargetFrameRotationVelocity degrees per second,
            // whether it is shown or not.
            FrameSprite.transform.Rotate(0f, 0f, MainController.TargetFrameRotationVelocity * Time.deltaTime);
            // Selection by the player takes precedence: a selected drone gets the selection
            // colour. Otherwise a drone matching the current target by character and ship name
            // gets the target colour, but only outside mini-scene states and while a player ship
            // exists; any other drone hides its frame and label.
            if (gameObject.tag == "Drone"
                && MainPlayerController.CurrentSelectedSpaceObject
                && MainPlayerController.CurrentSelectedSpaceObject == this)
            {
                FrameSprite.GetComponent<SpriteRenderer>().color = ColorHelper.SelectObjectColor;
                FrameSprite.SetActive(true);
                ShipText.SetActive(true);
            }
            else if (MainDataModel.PlayerShip != null && !BackgroundMiniScenes.GameStatesWithMiniScenes.Contains(MainController.GameState) &&
                gameObject.tag == "Drone" && MainDataModel.CurrentSelectedTarget != null && MainDataModel.CurrentSelectedTarget.CharacterName == this.ThisDrone.CharacterName && MainDataModel.CurrentSelectedTarget.ShipName == this.ThisDrone.ShipName)
            {
                FrameSprite.GetComponent<SpriteRenderer>().color = ColorHelper.TargetColor;
                FrameSprite.SetActive(true);
                ShipText.SetActive(true);
            }
            else
            {
                FrameSprite.SetActive(false);
                ShipText.SetActive(false);
            }
            if (ShipText.activeSelf == true)
            {
                // The label joins ship and character name with an underscore; ship "Ship" and
                // character "Pilot" give "Ship_Pilot". It is refreshed only while the label is
                // shown.
                ShipText.GetComponent<TextMesh>().text = this.ThisDrone.ShipName + "_" + this.ThisDrone.CharacterName;
            }
            if (MainController.GameState == GameStateEnum.GameOnSpace
            || MainController.GameState == GameStateEnum.GameOnStation
                || BackgroundMiniScenes.GameStatesWithMiniScenes.Contains(MainController.GameState) && BackgroundMiniScenes.SceneType != LocationTypeEnum.Space)
            {
                ModuleWorkUpdate();
            }
            // On zero armor the drone leaves the data model, the drone list view is flagged for
            // refresh and the current target is cleared when it pointed at this drone.
            if (ThisDrone.CurrentArmor <= 0)
            {
                MainDataModel.Drones.Remove(ThisDrone);
                ViewGlobalController.DroneControllerView.NeedUpdate = true;
                if (IsTarget(MainDataModel.CurrentSelectedTarget))
                {
                    MainDataModel.CurrentSelectedTarget = null;
                }
                Destroy(base.gameObject);
            }
        }

        if (MainController.GameState == GameStateEnum.GameOnSpace
        || MainController.GameState == GameStateEnum.GameOnStation
            || BackgroundMiniScenes.GameStatesWithMiniScenes.Contains(MainController.GameState) && BackgroundMiniScenes.SceneType != LocationTypeEnum.Space)
        {
            ModuleWorkUpdate();
        }
    }

    /// <summary>
    /// Handles external turrets first and then other active modules. The two target variables are
    /// shared by both loops and passed by reference, so whatever SetTargetObjectForModule leaves in
    /// them carries over to the modules handled after it.
    /// </summary>
    internal void ModuleWorkUpdate()
    {
        ShipLogic baseTargetShip = null;
        AsteroidLogic baseTargetAsteroid = null;
        Vector2 positionForSet;

        List<ShipEquipment> externalEquipmentList = this.ThisDrone.UserShipEquipment.Where(item =>
            item.Item != null && StaticValues.IsExternalEquipment(item.Item.Group)).ToList();
        for (int i = 0; i < this.ExternalEquipments.Count; i++)
        {
            // Only the first N turret objects are shown, N being the number of fitted external
            // items; with four turret objects and two items, indices 0 and 1 are shown and 2 and 3
            // are hidden.
            this.ExternalEquipments[i].gameObject.SetActive(i < externalEquipmentList.Count);
        }
        if (externalEquipmentList.Count > 0)
        {
            for (int i = 0; i < externalEquipmentList.Count; i++)
            {
                // A module draws only while it is switched on, has a beam and a turret at the same
                // index, and its cooldown progress since LastUpdate is at or below
                // MainController.ModuleWorkDelta.
                if (externalEquipmentList[i].IsActiveNow && this.ModulesLineRendererList.Count > i && this.ExternalEquipments.Count > i
                    && ShipBasic.GetCooldownProgress(externalEquipmentList[i].LastUpdate, externalEquipmentList[i].LastUpdate + EquipmentSlot.GetCooldownTime(string.Empty), false) <= MainController.ModuleWorkDelta)
                {
                    positionForSet = ShipLogic.SetTargetObjectForModule(ref baseTargetShip, ref baseTargetAsteroid, externalEquipmentList, i);
                    // Effects are drawn when the module has a targeting type other than Empty or
                    // when a ship or asteroid target was found.
                    if (StaticValues.GetTargetingTypeByEquipmentName(externalEquipmentList[i].Item.Group) != ModuleTargetingTypeEnum.Empty
                            || baseTargetShip != null
                            || baseTargetAsteroid != null)
                    {
                        Vector2 positionForLook = new Vector2(positionForSet.x, positionForSet.y) - new Vector2(ModulesLineRendererList[i].transform.position.x, ModulesLineRendererList[i].transform.position.y);
                        // atan2(-x, y) in degrees makes 0 point along +y with positive angles
                        // counterclockwise; a target straight to the right, direction (1, 0),
                        // gives -90, turning the turret from up to right.
                        var angle = Mathf.Atan2(-1 * positionForLook.x, positionForLook.y) * 180 / Mathf.PI;

                        ExternalEquipments[i].transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

                        var typeOfModuleActive = ClientEquipmentHelper.GetTypeOfModuleActive(externalEquipmentList[i].Item.Group);
                        if (typeOfModuleActive == ClientEquipmentHelper.ModuleEffectDrawType.IsLaserTypeOfModuleActive)
                        {
                            var laserColor = ColorHelper.GetColorForLaserTypeEquipmentLine(externalEquipmentList[i].Item.Group);
                            ModulesLineRendererList[i].SetColors(laserColor, laserColor);
                            // A laser beam is a two-point line from the renderer's own position to
                            // the aim point, tinted by the module's group.
                            ModulesLineRendererList[i].SetVertexCount(2);
                            ModulesLineRendererList[i].SetPosition(0, new Vector3(ModulesLineRendererList[i].transform.position.x, ModulesLineRendererList[i].transform.position.y, ModulesLineRendererList[i].transform.position.z));
                            LaserDraw(i, positionForSet.x, positionForSet.y);
                        }
                    }
                }
            }
        }
        // Active modules that are not external turrets; among them only scanners produce an effect
        // below.
        List<ShipEquipment> hightEquipmentList = this.ThisDrone.UserShipEquipment.Where(item => item.Item != null && StaticValues.IsModuleForActive(item.Item.Group) && !StaticValues.IsExternalEquipment(item.Item.Group)).ToList();
        if (hightEquipmentList.Count > 0)
        {
            for (int i = 0; i < hightEquipmentList.Count; i++)
            {
                if (hightEquipmentList[i].IsActiveNow
                    && ShipBasic.GetCooldownProgress(hightEquipmentList[i].LastUpdate, hightEquipmentList[i].LastUpdate + EquipmentSlot.GetCooldownTime(string.Empty), false) <= MainController.ModuleWorkDelta)
                {
                    positionForSet = ShipLogic.SetTargetObjectForModule(ref baseTargetShip, ref baseTargetAsteroid, hightEquipmentList, i);

                    if (StaticValues.GetTargetingTypeByEquipmentName(hightEquipmentList[i].Item.Group) != ModuleTargetingTypeEnum.Empty
                            || baseTargetShip != null
                            || baseTargetAsteroid != null)
                    {
                        var typeOfModuleActive = ClientEquipmentHelper.GetTypeOfModuleActive(hightEquipmentList[i].Item.Group);
                        if (typeOfModuleActive == ClientEquipmentHelper.ModuleEffectDrawType.IsScanerTypeOfModuleActive)
                        {
                            // A found ship takes precedence over an asteroid for the scan effect.
                            if (baseTargetShip != null)
                            {
                                baseTargetShip.StartScanEffect();
                            }
                            else if (baseTargetAsteroid != null)
                            {
                                baseTargetAsteroid.StartScanEffect();
                            }
                        }
                    }
                }
            }
        }
    }

    private Vector3 GetPositionForTextHits(Vector3 position, int columnNumber)
    {
        return new Vector3(position.x + columnNumber * 2.5f / 10, position.y, position.z);
    }

    private void LaserDraw(int i, float targetX, float targetY)
    {
        // The end point keeps the renderer's own z, so the beam lies in one plane.
        ModulesLineRendererList[i].SetPosition(1, new Vector3(targetX, targetY, ModulesLineRendererList[i].transform.position.z));
    }

    internal void ShipMoveUpdate(Drone drone)
    {
        drone.Move.UpDate();
        // The angle is copied right after the step so that Update's sprite rotation uses this
        // frame's heading.
        drone.CurrentAngle = drone.Move.CurrentParameter.CurrentAngle;
    }

    internal override List<FunctionTypeEnum> GetAvailableFunctions()
    {
        return new List<FunctionTypeEnum>
        {
            FunctionTypeEnum.Unselect,
        };
    }

    /// <summary>
    /// A drone target matches by type plus both character and ship name; a null target never
    /// matches.
    /// </summary>
    internal override bool IsTarget(Target target)
    {
        return target != null && target.TargetType == SpaceObjectType.Drone
            && target.CharacterName == ThisDrone.CharacterName && target.ShipName == ThisDrone.ShipName;
    }

    /// <summary>
    /// Same corporation name yields a fixed standing of 2 whatever is passed in; otherwise the
    /// given standing is returned unchanged. ("A", "A", -5) gives 2 and ("A", "B", -5) gives -5.
    /// Two null names compare equal and also give 2.
    /// </summary>
    internal static int GetStandingByCorporation(string corporationName1, string corporationName2, int standing)
    {
        if (corporationName1 == corporationName2)
        {
            return 2;
        }
        return standing;
    }
}
