/*
 * Holds the placed road and etap tiles and answers queries by row and lane. It reports which lane
 * of a row is repaired, the entry and end points of both tiles in a row, and the points of the
 * etap row. Repair marks a matching tile in the next row to repair and moves that index forward.
 * ResetTiles forgets everything when a new level is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RepairManager : MonoBehaviour
{
    private List<RoadTile> _tiles = new List<RoadTile>();
    private int _nextRowToRepair;
    private bool _animationActivated = false;

    public void Repair(RoadType type)
    {
        // Only the row at _nextRowToRepair can be repaired, and only when one of its tiles has the
        // requested type; on a miss the index stays, so the same row remains current.
        var tile = _tiles.Find(x => x.CurrentRow == _nextRowToRepair && x.Type == type);

        if (tile != null)
        {
            tile.Repair();

            _nextRowToRepair++;
        }
    }

    public void AddRoadTile(RoadTile tile)
    {
        _tiles.Add(tile);
    }

    public void AddEtapTile(RoadTile tile)
    {
        _tiles.Add(tile);
    }

    public void RemoveTile(RoadTile tile)
    {
        _tiles.Remove(tile);
    }

    public void ResetTiles()
    {
        _tiles.Clear();

        _nextRowToRepair = 0;
    }

    /// <summary>
    /// Needs both a Left and a Right tile in the row; if either is missing, the call on the null
    /// result throws.
    /// </summary>
    public (Vector3 enter, Vector3 end, RoadType type, Vector3 enter2, Vector3 end2, RoadType type2) GetRoadPoints(int row)
    {
        RoadTile left = _tiles.Find(x => x.CurrentRow == row && x.CurrentPosition == Track.Left);
        RoadTile right = _tiles.Find(x => x.CurrentRow == row && x.CurrentPosition == Track.Right);

        return (left.GetPositionsAndType().enter,
            left.GetPositionsAndType().end,
            left.GetPositionsAndType().roadType,
            right.GetPositionsAndType().enter,
            right.GetPositionsAndType().end,
            right.GetPositionsAndType().roadType);
    }

    public (Vector3 leftEtapEnd, Vector3 leftRoadEnd, Vector3 leftRoadStart, EtapType leftType,
        Vector3 rightEtapEnd, Vector3 rightRoadEnd, Vector3 rightRoadStart, EtapType rightType) GetEtapPoints()
    {
        // Etap tiles are registered with the row index one past the last road row, so the highest
        // row holds them. An empty list makes Max throw.
        var maxRow = _tiles.Max(y => y.CurrentRow);

        RoadTile left = _tiles.Find(x => x.CurrentRow == maxRow && x.CurrentPosition == Track.Left);
        RoadTile right = _tiles.Find(x => x.CurrentRow == maxRow && x.CurrentPosition == Track.Right);

        return (left.GetPositionsAndTypeAsEtap().enter,
            left.GetPositionsAndType().end,

            left.GetPositionsAndTypeAsEtap().end,

            left.GetPositionsAndTypeAsEtap().type,

            right.GetPositionsAndTypeAsEtap().enter,
            right.GetPositionsAndTypeAsEtap().exit,
            right.GetPositionsAndTypeAsEtap().end,
            right.GetPositionsAndTypeAsEtap().type);
    }

    public Track GetRowRepairState(int row)
    {
        var track = Track.None;
        // The first repaired tile found in the row wins.
        var road = _tiles.Find(x => x.CurrentRow == row && x.IsRepaiered);

        if (road != null)
        {
            track = road.CurrentPosition;
        }
        
        // _animationActivated flips on every call, whether or not a tile was found. PlayerManager
        // calls this twice per row, first for the entry leg and then for the end leg, so the
        // animation plays on each row's entry leg.
        if (track != Track.None && !_animationActivated)
        {
            road.RepairAnimation();
        }

        _animationActivated = !_animationActivated;

        return track;
    }

}
