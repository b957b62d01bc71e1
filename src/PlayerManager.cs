/*
 * Moves the player through the generated road one leg at a time. Update steps toward Target, and
 * when the player is close enough GetNewTarget picks the next waypoint. On road rows it uses the
 * lane RepairManager reports as repaired, alternating between a tile's entry and end via
 * atEntryPoint. After the last row it drives the etap tile and asks RoadBuilder for the next
 * level. A row with no repaired tile calls Death, and touching the silhouette layer starts the
 * ending. Both raise the glow, fade the screen and pause through the UI, and OnDestroy restores
 * the material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
    [SerializeField] private RepairManager _repairManager;
    [SerializeField] private RoadBuilder _roadBuilder;
    [SerializeField] private Animator _animator;
    [SerializeField] private Transform _startTarget;
    [SerializeField] private InGameUI _inGameUI;
    [SerializeField] private CameraManager _cameraManager;
    [SerializeField] private SiluettMover _siluettMover;

    [SerializeField] private Image _fadeImage;

    [SerializeField] private HDAdditionalLightData _lightData1;
    [SerializeField] private HDAdditionalLightData _lightData2;
    [SerializeField] private Material _disort;
    [SerializeField] private Transform _visualTransform;

    [SerializeField] private AudioSource _lifeNoise;
    [SerializeField] private AudioSource _deathSound;

    [SerializeField] private float _speed = 1;
    /// <summary>
    /// Index of the road row being driven; it goes back to 0 once the etap is entered.
    /// </summary>
    private int currentRow = 0;
    /// <summary>
    /// Goes up by one on each etap leg and down by one on each road leg, held at zero by
    /// EtapCounter. Its values 0, 1 and 2 gate the lane-switch speed-up, the forward nudge and the
    /// mid-leg LevelUp.
    /// </summary>
    private int etapCounter = 0;
    private bool isDead = false;
    /// <summary>
    /// Flipped at the end of every successful GetNewTarget, so targets alternate between a tile's
    /// entry point and its end point.
    /// </summary>
    private bool atEntryPoint = false;
    private bool atEtap = false;
    private Vector3 target;
    (Vector3 leftEtapEnd, Vector3 leftRoadEnd, Vector3 leftRoadStart, EtapType leftType, Vector3 rightEtapEnd, Vector3 rightRoadEnd, Vector3 rightRoadStart, EtapType rightType) etap;
    private float moveSpeed;
    /// <summary>
    /// Distance to Target at the moment it was set; Update compares the remaining distance against
    /// fractions of it.
    /// </summary>
    private float targetDistanceMax;
    /// <summary>
    /// When true, a target counts as reached only within 0.001 units instead of within 15% of its
    /// starting distance.
    /// </summary>
    private bool ignorePercentageDistance = false;
    private bool leveledUpAlready = false;
    private Track lastTrack = Track.None;

    /// <summary>
    /// Values read in Start and written back in OnDestroy, because LevelUp edits the referenced
    /// material itself.
    /// </summary>
    private Color baseMaterialIntensity;
    private float baseDisortionElectric;

    private bool endSiluett = false;
    #region Public Fields
    public float MoveSpeed { get => moveSpeed; set => moveSpeed = value; }

    public Vector3 Target
    {
        get => target;
        set
        {
            target = value;
            // Every assignment, including += on Target, measures from the current position, so the
            // reach thresholds always refer to the leg just started.
            targetDistanceMax = Vector3.Distance(transform.position, value);
        }
    }
    /// <summary>
    /// Negative values are stored as 0.
    /// </summary>
    public int EtapCounter { get => etapCounter; set => etapCounter = value < 0 ? 0 : value; }
    #endregion

    // Start is called before the first frame update
    private void Start()
    {
        // Saves the material's float and color properties under these names so OnDestroy can
        // restore them.
        baseDisortionElectric = _disort.GetFloat("Vector1_4279E2E5");
        baseMaterialIntensity = _disort.GetColor("Color_B5F50273");

        MoveSpeed = _speed;
        _cameraManager.Speed = MoveSpeed * 1.1f;
        // Goes through the property so that targetDistanceMax is measured from the spawn position.
        Target = _startTarget.position;

        _lifeNoise.Play();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Sets endSiluett, which stops Update, then starts the ending timeline and the slow fade
        // in parallel.
        if (other.gameObject.layer == LayerMask.NameToLayer("Siluett"))
        {
            endSiluett = true;

            _animator.Play("Siluett");

            StartCoroutine(Ending());

            StartCoroutine(FadeImage());
        }
    }
    IEnumerator Ending()
    {
        // Realtime waits ignore Time.timeScale.
        yield return new WaitForSecondsRealtime(2f);

        _siluettMover.ChangeEyeColor();

        yield return new WaitForSecondsRealtime(2f);

        _inGameUI.PauseGame(true);
    }

    private void Update()
    {
        if (endSiluett)
        {
            return;
        }
        if (isDead)
        {
            // A dead player keeps drifting forward along world z at MoveSpeed without steering.
            transform.position = Vector3.MoveTowards(transform.position, transform.position + Vector3.forward, MoveSpeed * Time.deltaTime);
            return;
        }
        transform.position = Vector3.MoveTowards(transform.position, Target, MoveSpeed * Time.deltaTime);

        // At the target the direction is zero and LookRotation yields identity; the check below
        // then skips the turn rather than snapping to it.
        Quaternion tq = Quaternion.LookRotation((target - transform.position), Vector3.up);

        if (tq != Quaternion.identity)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, tq, moveSpeed / 2 * Time.deltaTime);
        }

        // The counter starts at 0 and each etap leg adds one, so it is 2 only on the leg toward
        // the etap's far end. The level-up fires once, at half that leg's distance, and the flag
        // is cleared when the target is reached.
        if (!(leveledUpAlready) && EtapCounter == 2 && Vector3.Distance(transform.position, Target) < targetDistanceMax * 0.5f)
        {
            LevelUp(1);
            leveledUpAlready = true;
        }

        // A normal target counts as reached at 15% of its starting distance; for example, a 3-unit
        // leg switches with 0.45 units left. Etap targets need 0.001 units. Reaching a target
        // resets the per-leg flags and the base speed before the next leg is chosen.
        if (Vector3.Distance(transform.position, Target) < (ignorePercentageDistance ? 0.001f : targetDistanceMax * 0.15f))
        {
            leveledUpAlready = false;
            ignorePercentageDistance = false;
            MoveSpeed = _speed;
            GetNewTarget();
        }
    }

    /// <summary>
    /// Picks the next waypoint. In the etap phase it goes to the etap tile's entry and then its
    /// end. In the road phase it goes to the repaired tile's entry and then its end, and the row
    /// advances after the end.
    /// </summary>
    private void GetNewTarget()
    {
        if (atEtap)
        {
            // Each etap leg runs 20% faster than the base speed that Update restored just before.
            EtapCounter++;
            MoveSpeed *= 1.2f;

            // The etap lane follows the lane the last road row was driven on.
            switch (lastTrack)
            {
                case Track.Left:
                    // On the far-end leg the UI buttons for the next level appear, and the
                    // animation matching the etap's turn type plays.
                    Target = atEntryPoint ? etap.leftRoadStart : etap.leftEtapEnd;
                    ignorePercentageDistance = true;
                    if (atEntryPoint)
                    {
                        _inGameUI.ShowButtons();
                        switch (etap.leftType)
                        {
                            case EtapType.Straight:
                                _animator.Play("EtapStraight");

                                break;
                            case EtapType.Left:
                                _animator.Play("EtapLeft");

                                break;

                            case EtapType.Right:
                                _animator.Play("EtapRight");

                                break;

                        }
                    }
                    break;

                case Track.Right:

                    Target = atEntryPoint ? etap.rightRoadStart : etap.rightEtapEnd;
                    ignorePercentageDistance = true;
                    if (atEntryPoint)
                    {
                        _inGameUI.ShowButtons();

                        switch (etap.rightType)
                        {
                            case EtapType.Straight:
                                _animator.Play("EtapStraight");

                                break;
                            case EtapType.Left:
                                _animator.Play("EtapLeft");

                                break;

                            case EtapType.Right:
                                _animator.Play("EtapRight");

                                break;
                        }



                    }
                    break;
            }
            currentRow = 0;
            // After the far-end leg is assigned, the road phase resumes at row 0 and the camera
            // slides to that lane's x.
            if (atEntryPoint)
            {
                atEtap = false;
                _cameraManager.TargetX = Target.x;
            }
        }
        else
        {
            EtapCounter--;
            // The lane whose tile in this row is repaired decides the path; if neither lane is
            // repaired, Death is called.
            var track = _repairManager.GetRowRepairState(currentRow);
            switch (track)
            {
                case Track.Left:
                    Target = TargetSide(Track.Left);
                    // On the end leg the animation for the tile's road type plays; on the entry
                    // leg the speed and nudge rules below apply instead.
                    if (atEntryPoint)
                    {
                        switch (_repairManager.GetRoadPoints(currentRow).type)
                        {
                            case RoadType.Road:
                                _animator.Play("Road");
                                break;
                            case RoadType.Bridge:
                                _animator.Play("Bridge");

                                break;
                            case RoadType.Tunnel:
                                _animator.Play("Tunnel");

                                break;
                        }
                    }
                    else
                    {
                        // Speed doubles on an entry leg that switches lanes once the counter is
                        // back at 0. After an etap the counter reads 1 on the first row's entry
                        // leg, so the first row never doubles.
                        if (lastTrack != Track.Left && EtapCounter <= 0)
                        {
                            MoveSpeed *= 2;
                        }
                        if (EtapCounter <= 1)
                        {
                            // Pushes the entry target 0.2 units further along z while the counter
                            // is at most 1.
                            Target += new Vector3(0, 0, 0.2f);
                        }
                    }
                    lastTrack = Track.Left;
                    break;
                case Track.Right:
                    Target = TargetSide(Track.Right);
                    if (atEntryPoint)
                    {
                        // type2, enter2 and end2 belong to the row's right tile.
                        switch (_repairManager.GetRoadPoints(currentRow).type2)
                        {
                            case RoadType.Road:
                                _animator.Play("Road");
                                break;
                            case RoadType.Bridge:
                                _animator.Play("Bridge");

                                break;
                            case RoadType.Tunnel:
                                _animator.Play("Tunnel");

                                break;
                        }
                    }
                    else
                    {
                        if (lastTrack != Track.Right && EtapCounter <= 0)
                        {
                            MoveSpeed *= 2;
                        }
                        if (EtapCounter <= 1)
                        {
                            Target += new Vector3(0, 0, 0.2f);
                        }
                    }
                    lastTrack = Track.Right;
                    break;
                case Track.None:
                    // Returns before atEntryPoint flips, so the state stays on the failed leg.
                    Death();
                    return;
            }
            if (atEntryPoint)
            {
                // The row advances only after its end point has been targeted.
                currentRow++;
            }


            // The etap points are read before GenerateNextLevel, because that call resets
            // RepairManager's tile list. The new level starts from the road end of the lane that
            // was taken.
            if (currentRow == _roadBuilder.RowCount)
            {
                atEtap = true;
                etap = _repairManager.GetEtapPoints();
                switch (lastTrack)
                {
                    case Track.Left:
                        _roadBuilder.GenerateNextLevel(etap.leftRoadEnd);
                        break;
                    case Track.Right:
                        _roadBuilder.GenerateNextLevel(etap.rightRoadEnd);
                        break;
                }
            }
        }
        atEntryPoint = !atEntryPoint;
    }

    /// <summary>
    /// For the given lane in currentRow, returns the tile's end if atEntryPoint is set and its
    /// entry otherwise; any other side returns Vector3.zero.
    /// </summary>
    private Vector3 TargetSide(Track side)
    {
        var tgt = Vector3.zero;
        switch (side)
        {
            case Track.Left:
                tgt = atEntryPoint ? _repairManager.GetRoadPoints(currentRow).end : _repairManager.GetRoadPoints(currentRow).enter;
                break;
            case Track.Right:
                tgt = atEntryPoint ? _repairManager.GetRoadPoints(currentRow).end2 : _repairManager.GetRoadPoints(currentRow).enter2;

                break;
        }

        return tgt;
    }

    /// <summary>
    /// Each call adds 5 to the material's float property and 2500×intensity to both lights,
    /// multiplies the color by 1.1×intensity and grows the visual by 0.02 per axis. The effects
    /// build up across calls.
    /// </summary>
    void LevelUp(float intensity)
    {
        _disort.SetFloat("Vector1_4279E2E5", _disort.GetFloat("Vector1_4279E2E5") + 5);

        _lightData1.intensity += 2500 * intensity;
        _lightData2.intensity += 2500 * intensity;

        var baseColor = _disort.GetColor("Color_B5F50273");
        _disort.SetColor("Color_B5F50273", new Color(baseColor.r * 1.1f * intensity, baseColor.g * 1.1f * intensity, baseColor.b * 1.1f * intensity));

        _visualTransform.localScale += new Vector3(0.02f, 0.02f, 0.02f);
    }

    /// <summary>
    /// Stops the camera and the life noise, plays the death sound and animation, and sets isDead so
    /// that Update only drifts forward. The glow burst and the fade then run in parallel.
    /// </summary>
    private void Death()
    {
        _cameraManager.Stop = true;
        _lifeNoise.Stop();
        _deathSound.Play();

        _animator.Play("Death");

        isDead = true;

        StartCoroutine(DeathHandling());

        StartCoroutine(FadeImage());
    }
    IEnumerator DeathHandling()
    {
        // Makes 50 LevelUp steps, each followed by two frame-end waits, so about 100 frames pass
        // before the pause; over the loop each light gains 125000.
        for (int i = 0; i < 50; i++)
        {
            LevelUp(1);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }

        _inGameUI.PauseGame(true);
    }
    IEnumerator FadeImage()
    {
        // The death fade runs 50 frames at 0.02, which takes alpha from 0 to 1. The ending fade
        // uses steps of 0.005, which reach 1 after 200 of its 5000 frames.
        for (int i = 0; i < (endSiluett ? 5000 : 50); i++)
        {
            Color temp = _fadeImage.color;
            temp.a += endSiluett ? 0.005f : 0.02f;
            _fadeImage.color = temp;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Puts back the values saved in Start, because LevelUp wrote them into the referenced
    /// material.
    /// </summary>
    private void OnDestroy()
    {
        _disort.SetFloat("Vector1_4279E2E5", baseDisortionElectric);
        _disort.SetColor("Color_B5F50273", baseMaterialIntensity);
    }

}
