/*
 * Builds each level as rows of paired road tiles closed by one etap row, places them ahead of a
 * start point, and registers them with RepairManager and as UI options. Row types come from a
 * System.Random seeded from the player name and round number, so the same player and round repeat
 * the same layouts. A player with no saved round count gets three tutorial levels. PlayerManager
 * calls GenerateNextLevel when the etap is reached; Space regenerates a level and Return adds a
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class RoadBuilder : MonoBehaviour
{
    [SerializeField] private RoadTilePrefab[] _roadTilesPrefabs;
    [SerializeField] private EtapTilePrefab[] _etapTilesPrefabs;
    [SerializeField] private Transform _roadTilesParent;
    [SerializeField] private InGameUI _ui;
    [SerializeField] private RepairManager _repairManager;

    /// <summary>
    /// Rows per level; the tutorial overwrites it with 1, 2 and then 3, and the 3 stays afterward.
    /// </summary>
    [HideInInspector] public int RowCount = 3;

    [SerializeField]
    private int _tutorial = -1;

    private List<RoadRow> _rows = new List<RoadRow>();
    private List<EtapRow> _etapRows = new List<EtapRow>();

    [HideInInspector]
    public int _currentStage = 0;

    private System.Random _random;

    private void Start()
    {
        var playerName = PlayerPrefs.GetString("PlayerName");

        if (PlayerPrefs.HasKey(playerName + "-currentRoundCount") == false)
        {
            _tutorial = 0;
        }

        int currentPlayerRound = PlayerPrefs.GetInt(playerName + "-currentRoundCount", 0);
        currentPlayerRound++;
        // The per-player round cycles 1, 2, 3, 4, 0; for example, a stored 4 becomes 5, which
        // wraps to 0.
        currentPlayerRound = currentPlayerRound > 4 ? 0 : currentPlayerRound;

        PlayerPrefs.SetInt(playerName + "-currentRoundCount", currentPlayerRound);

        playerName = playerName + currentPlayerRound.ToString();

        // The seed is the first four bytes of the MD5 of the name plus the round, read as an int.
        var hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(playerName));
        _random = new System.Random(BitConverter.ToInt32(hash, 0));

        _ui.ClearOptions();
        GenerateNextLevel(Vector3.forward * 5);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            GenerateNextLevel(Vector3.forward * 5);
        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            RowCount++;
        }
    }
    void ClearCurrentLevel()
    {
        // Clears the previous level's tile registrations, rows and UI options; it does not destroy
        // the instantiated tile objects.
        _repairManager.ResetTiles();
        _rows.Clear();
        _etapRows.Clear();
        _ui.ClearOptions();
    }

    public void GenerateNextLevel(Vector3 fromPoint)
    {
        _currentStage++;
        ClearCurrentLevel();
        if (_tutorial >= 0)
        {
            // Pre-increment: tutorial 0 gives a 1-row level, 1 a 2-row level and 2 a 3-row level
            // of random rows.
            RowCount = ++_tutorial;
            if (RowCount == 1)
            {
                // Fixed tutorial rows name their solution explicitly instead of drawing it.
                _rows.Add(new RoadRow(RoadType.Road, RoadType.Bridge, RoadType.Road));
            }
            else if (RowCount == 2)
            {
                _rows.Add(new RoadRow(RoadType.Tunnel, RoadType.Road, RoadType.Road));
                _rows.Add(new RoadRow(RoadType.Road, RoadType.Road, RoadType.Tunnel));
            }
            else if (RowCount == 3)
            {
                _rows.Add(new RoadRow(_random));
                _rows.Add(new RoadRow(_random));
                _rows.Add(new RoadRow(_random));
            }
            _ui.ShowTutorialUI();
        }
        else
        {
            for (int i = 0; i < RowCount; i++)
            {

                GenerateRow();
            }
        }

        // Every level ends with one etap row, placed after the road rows.
        GenerateEtap();

        DrawLevel(fromPoint);

        if (_currentStage == 1)
        {
            if (_tutorial >= 0)
            {
                _ui.ShowButtonsDelayed(2);
            }
            else
            {
                _ui.ShowButtons();
            }
        }

        // After the 3-row tutorial level, later levels use RowCount random rows.
        if (_tutorial == 3)
        {
            _tutorial = -1;
        }
    }
    void GenerateEtap()
    {
        _etapRows.Add(new EtapRow(_random));
    }
    void DrawLevel(Vector3 startPoint)
    {
        // Road rows begin 1.5 units past the given point, are spaced 3 units apart along z and sit
        // at x ±0.84123; for example, row 2 is at z = start + 7.5.
        startPoint += Vector3.forward * 1.5f;

        for (int i = 0; i < _rows.Count; i++)
        {
            // First throws if no prefab is configured for a row's type.
            var roadLeft = Instantiate(_roadTilesPrefabs.First(x => x.Type == _rows[i].LeftType).Prefab, new Vector3(-0.84123f, 0, i * 3) + startPoint, Quaternion.identity, _roadTilesParent);
            roadLeft.name = $"{i} Left";
            _repairManager.AddRoadTile(roadLeft.GetComponent<RoadTile>().SetRowAndPosition(i, Track.Left,_repairManager));

            var roadRight = Instantiate(_roadTilesPrefabs.First(x => x.Type == _rows[i].RightType).Prefab, new Vector3(0.84123f, 0, i * 3) + startPoint, Quaternion.identity, _roadTilesParent);
            roadRight.name = $"{i} Right";
            _repairManager.AddRoadTile(roadRight.GetComponent<RoadTile>().SetRowAndPosition(i, Track.Right, _repairManager));

            // Adds one UI option per row, carrying that row's solution type; the flag marks
            // tutorial mode.
            _ui.AddNewOption(_rows[i].Solution, _tutorial >= 0);
        }

        var etapLeft = Instantiate(_etapTilesPrefabs.First(x => x.Type == _etapRows[_etapRows.Count - 1].LeftType).Prefab,
            new Vector3(-0.84123f, 0, (_rows.Count) * 3) + startPoint,
            Quaternion.identity,
            _roadTilesParent);
        etapLeft.name = $"Left Etap";

        // The etap tile takes row index _rows.Count, one past the last road row, which is the row
        // GetEtapPoints finds as the maximum.
        var temp = etapLeft.GetComponent<RoadTile>().SetRowAndPositionAsEtap(_rows.Count,Track.Left, _etapRows[_etapRows.Count - 1].LeftType, _repairManager);
        // If the etap entry is more than about 0.39 units (0.15 squared) from the last road tile's
        // end, the tile is shifted by that offset so the two meet. This needs at least one road
        // row.
        var diff = temp.GetPositionsAndType().enter - _repairManager.GetRoadPoints(_rows.Count - 1).end;
        if (diff.sqrMagnitude > 0.15f)
        {
            etapLeft.transform.position -= diff;
        }
        _repairManager.AddEtapTile(temp);


        var etapRight = Instantiate(_etapTilesPrefabs.First(x => x.Type == _etapRows[_etapRows.Count - 1].RightType).Prefab,
            new Vector3(0.84123f, 0, (_rows.Count) * 3) + startPoint,
            Quaternion.identity,
            _roadTilesParent);
        etapRight.name = $"Right Etap";

        var temp2 = etapRight.GetComponent<RoadTile>().SetRowAndPositionAsEtap(_rows.Count,Track.Right, _etapRows[_etapRows.Count - 1].RightType, _repairManager);
        var diff2 = temp2.GetPositionsAndType().enter - _repairManager.GetRoadPoints(_rows.Count - 1).end2;
        if (diff2.sqrMagnitude > 0.15f)
        {
            etapRight.transform.position -= diff2;
        }
        _repairManager.AddEtapTile(temp2);
    }
    void GenerateRow()
    {
        _rows.Add(new RoadRow(_random));
    }
}

public class RoadRow
{
    public RoadType LeftType;
    public RoadType RightType;
    public RoadType Solution;

    public RoadRow(System.Random rnd)
    {
        int nameCount = Enum.GetNames(typeof(RoadType)).Length;
        // Each lane draws any RoadType on its own, so both lanes can share a type; the solution is
        // one of the two lanes, picked at random.
        LeftType = (RoadType)rnd.Next(nameCount);
        RightType = (RoadType)rnd.Next(nameCount);
        Solution = rnd.Next(2) > 0 ? LeftType : RightType;
    }

    public RoadRow(RoadType left, RoadType right, System.Random rnd)
    {
        LeftType = left;
        RightType = right;
        Solution = rnd.Next(2) > 0 ? LeftType : RightType;
    }

    public RoadRow(RoadType left, RoadType right, RoadType solution)
    {
        LeftType = left;
        RightType = right;
        Solution = solution;
    }
}
public class EtapRow
{
    public EtapType LeftType;
    public EtapType RightType;

    public EtapRow(System.Random rnd)
    {
        int nameCount = Enum.GetNames(typeof(EtapType)).Length;
        LeftType = (EtapType)rnd.Next(nameCount);
        // The left lane never keeps Right, because Right draws become Left. The right lane gets
        // Right when the left is Left, and Left otherwise.
        if (LeftType == EtapType.Right) LeftType = EtapType.Left;

        RightType = LeftType == EtapType.Left ? EtapType.Right : EtapType.Left;
    }

    public EtapRow(EtapType left, EtapType right)
    {
        LeftType = left;
        RightType = right;
    }
}
