/*
 * Maps each character to its display name, returning null for COUNT or other values.
 */
using UnityEngine;

public static class NPCHelpers {
    public static string GetName(this NPC character) {
		switch (character) {
			case NPC.DIANE:
				return "Diane";
			case NPC.JEAN:
				return "Jean";
			case NPC.PIERRE:
				return "Pierre";
			case NPC.FRANCOIS:
				return "Francois";
		}
		return null;
    }
}
