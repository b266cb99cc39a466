/*
 * Holds a row of slot objects and records a piece type for each slot, showing it by swapping the
 * slot's shared material. The row scrolls by setting each slot's local x. Awake sizes the type
 * array from slots, so it must run before SetSlotType or GetSlotType is used.
 */
using UnityEngine;

public class Roulette : MonoBehaviour 
{
    public GameObject[] slots;
    private Piece.PieceType[] pieceTypes;

    public Material blackMaterial;
    public Material diamondMaterial;
    public Material rocketMaterial;
    public Material bombMaterial;

    public static Roulette instance;

    public void Awake()
    {
        Roulette.instance = this;
        
        pieceTypes = new Piece.PieceType[slots.Length];
    }

    public Piece.PieceType GetSlotType(int slot)
    {
        return pieceTypes[slot];
    }

    public int GetSlotsCount()
    {
        return slots.Length;
    }

    public void SetSlotType(int slot, Piece.PieceType type)
    {
        pieceTypes[slot] = type;

        // Only angry, diamond, bomb and rocket change the material; any other type is recorded,
        // but the slot keeps its current material.
        switch(type)
        {
            case Piece.PieceType.ANGRY:
                slots[slot].renderer.sharedMaterial = blackMaterial;
                break;
            case Piece.PieceType.DIAMOND:
                slots[slot].renderer.sharedMaterial = diamondMaterial;
                break;
            case Piece.PieceType.BOMB:
                slots[slot].renderer.sharedMaterial = bombMaterial;
                break;
            case Piece.PieceType.ROCKET:
                slots[slot].renderer.sharedMaterial = rocketMaterial;
                break;
        }
    }

    public float GetSlotOffset(int slot)
    {
        return slots[slot].transform.localPosition.x;
    }

    public void SetSlotOffset(int slot, float offset)
    {
        Vector3 v = slots[slot].transform.localPosition;
        v.x = offset;
        slots[slot].transform.localPosition = v;
    }

    public void SetGlobalOffset(float offset)
    {
        // Slots are spaced one unit apart starting at the offset: with an offset of -0.5, slot 0
        // sits at -0.5 and slot 2 at 1.5.
        for (int i = 0; i < slots.Length; i++)
        {
            SetSlotOffset(i, i + offset);
        }
    }
}
