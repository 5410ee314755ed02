/*
 * Builds and configures portals. MakePortalSide makes the two side transforms. MakePortal adds a
 * Portal to the entry side, links both sides, gives it a plane shape and applies default settings,
 * and the other methods later change its gravity, visibility, allowed travellers, a frame of
 * blocks or a sweep. Visibility and travel are stored as bit flags on the Portal: one render bit
 * per side and one traveller mask per side. The private helpers set or clear a single bit without
 * touching the rest. SetPortalGravity and SetPortalVisibility write every field they cover on each
 * call, and SetPortalEntry and SetPortalExit rewrite all five travel bits of their side, so a
 * later call replaces earlier settings instead of merging with them.
 */
using UnityEngine;
using ULTRAKILL.Portal;
using ULTRAKILL.Portal.Geometry;

namespace BillionNemesis.Func
{
    public static class PortalFuncs
    {
        /// <summary>
        /// Creates an empty child of parent named "Portal", places it at the given world position
        /// and rotation, and puts it on the Portal layer. Pass one such side to MakePortal as the
        /// entry and another as the exit.
        /// </summary>
        public static Transform MakePortalSide(Transform parent, Vector3 position, Quaternion rotation)
        {
            var side = GeneralFuncs.MakeEmpty(parent, "Portal").transform;
            side.position = position;
            side.rotation = rotation;
            side.gameObject.layer = LayerMask.NameToLayer("Portal");
            return side;
        }

        /// <summary>
        /// Both sides are renamed with a suffix: two sides named "Portal" with portalName "A"
        /// become "Portal In - A" and "Portal Out - A". The Portal component sits on sideIn's
        /// GameObject, so portal.transform is the entry side. size.x becomes the plane's width and
        /// size.y its height.
        /// </summary>
        public static Portal MakePortal(string portalName, Transform sideIn, Transform sideOut, Vector2 size)
        {
            sideIn.name += " In - " + portalName;
            sideOut.name += " Out - " + portalName;
            var portal = sideIn.gameObject.AddComponent<Portal>();

            PlaneShape portalShape = new PlaneShape
            {
                width = size.x,
                height = size.y,
            };
            portal.shape = portalShape;
            portal.entry = sideIn;
            portal.exit = sideOut;

            // These four calls use their defaults: no perceived or orthogonal gravity, visible
            // with up to three recursions, and both sides rendered and open to every traveller
            // type. To change any of these, call the matching setter again after MakePortal.
            SetPortalGravity(portal);
            SetPortalVisibility(portal);
            SetPortalEntry(portal);
            SetPortalExit(portal);
            return portal;
        }

        /// <summary>
        /// Overwrites all four gravity flags, and any argument left out resets its flag to false.
        /// </summary>
        public static Portal SetPortalGravity(Portal portal, bool usePerceivedGravityOnEnter = false, bool usePerceivedGravityOnExit = false,
            bool forceOrthogonalGravityOnEnter = false, bool forceOrthogonalGravityOnExit = false)
        {
            portal.usePerceivedGravityOnEnter = usePerceivedGravityOnEnter;
            portal.usePerceivedGravityOnExit = usePerceivedGravityOnExit;
            portal.forceOrthogonalGravityOnEnter = forceOrthogonalGravityOnEnter;
            portal.forceOrthogonalGravityOnExit = forceOrthogonalGravityOnExit;
            return portal;
        }

        /// <summary>
        /// Extension form of the visibility setter; isPlayerVisible is stored in canSeePortalLayer.
        /// All six fields are overwritten, so portal.SetPortalVisibility(mirror: true) also resets
        /// maxRecursions to 3, turns the other switches back on and turns supportInfiniteRecursion
        /// off.
        /// </summary>
        public static Portal SetPortalVisibility(this Portal portal, bool isPlayerVisible = true, bool canSeeItself = true,
            bool appearsInRecursions = true, int maxRecursions = 3, bool supportInfiniteRecursion = false, bool mirror = false)
        {
            portal.canSeePortalLayer = isPlayerVisible;
            portal.canSeeItself = canSeeItself;
            portal.appearsInRecursions = appearsInRecursions;
            portal.maxRecursions = maxRecursions;
            portal.supportInfiniteRecursion = supportInfiniteRecursion;
            portal.mirror = mirror;
            return portal;
        }

        /// <summary>
        /// Passes unblock both as the render flag and as setAll for each chosen side. With the
        /// default unblock of false, the side is hidden and closed to every traveller. With unblock
        /// true, the side is shown and opened to all travellers, which wipes out any earlier
        /// per-traveller choices. entry and exit pick which sides change.
        /// </summary>
        public static Portal BlockPortal(Portal portal, bool unblock = false, bool entry = true, bool exit = true)
        {
            if (entry)
                SetPortalEntry(portal, unblock, unblock);
            if (exit)
                SetPortalExit(portal, unblock, unblock);
            return portal;
        }

        /// <summary>
        /// Frames the chosen sides of a portal with four arena-wall blocks each (up, down, left,
        /// right) around its plane shape, set back by blockOffset from the portal's plane. Without
        /// block the pieces let everything through. outsideRed tints them red, and setPointForFog
        /// gives each piece an "Outdoors" child on the Outdoors layer so it is fogged as outside.
        /// </summary>
        public static PortalFrame MakePortalFrame(Portal portal, bool block = true, Transform parent = null, bool entry = true, bool exit = true,
            float blockThickness = 1f, float blockOffset = 0f, bool topActive = true, bool outsideRed = false, bool setPointForFog = false)
        {
            var frame = new PortalFrame();
            // The frame sizes come from the plane shape, so this cast throws InvalidCastException
            // when portal.shape is any other shape type.
            var shape = (PlaneShape)portal.shape;

            // localCenter is an offset in the side's local space. A positive blockOffset is
            // subtracted along local forward, which moves the piece back behind the portal plane.
            // When parent is null, each piece is attached to its own side.
            GameObject Piece(Transform side, string name, Vector3 localCenter, Vector3 size)
            {
                // Blocks grow from their corner, so the corner is placed half a size from the centre.
                Vector3 centre = side.TransformPoint(localCenter - blockOffset * Vector3.forward);
                Transform piece = ObjectFuncs.PlaceCube(parent ?? side, size, BlockType.ArenaWall, centre - side.rotation * (0.5f * size), side.rotation,
                    1f, outsideRed ? Color.red : null);
                piece.name = "Frame " + name;
                if (!block)
                    foreach (var collider in piece.GetComponentsInChildren<Collider>(true)) collider.enabled = false;
                if (setPointForFog)
                    GeneralFuncs.MakeEmpty(piece, "Outdoors").layer = LayerMask.NameToLayer("Outdoors");
                return piece.gameObject;
            }

            // Worked example with w = 4, h = 3 and t = 1. Up is centred at y = 2 with size 6 by 1
            // by 1, so it spans x from -3 to 3 and covers both top corners, and Down mirrors it at
            // y = -2. Left and Right sit at x = -2.5 and 2.5 with size 1 by 3 by 1, filling the
            // portal's height between them. Each piece meets the opening's edge without
            // overlapping it.
            GameObject[] Side(Transform side)
            {
                float w = shape.width, h = shape.height, t = blockThickness;
                GameObject up = Piece(side, "Up", new Vector3(0f, 0.5f * (h + t), 0f), new Vector3(w + 2f * t, t, t));
                // Only the top piece can be switched off. It is still built and returned, and is
                // simply inactive when topActive is false.
                up.SetActive(topActive);
                return [
                    up,
                    Piece(side, "Down", new Vector3(0f, -0.5f * (h + t), 0f), new Vector3(w + 2f * t, t, t)),
                    Piece(side, "Left", new Vector3(-0.5f * (w + t), 0f, 0f), new Vector3(t, h, t)),
                    Piece(side, "Right", new Vector3(0.5f * (w + t), 0f, 0f), new Vector3(t, h, t)),
                ];
            }

            if (entry)
            {
                var pieces = Side(portal.entry);
                // Pieces come back in the order up, down, left, right, and are passed to the frame
                // in that same order.
                frame.SetEntry(pieces[0], pieces[1], pieces[2], pieces[3]);
            }
            if (exit)
            {
                var pieces = Side(portal.exit);
                frame.SetExit(pieces[0], pieces[1], pieces[2], pieces[3]);
            }
            return frame;
        }

        /// <summary>
        /// Adds a PortalSweep on a new "Sweep" child of the portal's own transform, which is the
        /// entry side when the portal came from MakePortal. The child is switched off at once and
        /// its settings are filled in while it is off, so it stays inactive until something
        /// activates it.
        /// </summary>
        public static PortalSweep AddPortalSweep(Portal portal, float delay = 1f, float speed = 30f, float startHeightOffset = 30f, float endHeightOffset = -30f)
        {
            var sweep = GeneralFuncs.MakeEmpty(portal.transform, "Sweep").AddComponent<PortalSweep>();
            sweep.gameObject.SetActive(false);
            sweep.delay = delay;
            sweep.speed = speed;
            sweep.startHeightOffset = startHeightOffset;
            sweep.endHeightOffset = endHeightOffset;
            return sweep;
        }

        /// <summary>
        /// A null visible leaves the entry's render bit as it is, while true or false sets or
        /// clears it. A non-null setAll overrides all five traveller arguments. The five travel
        /// bits are always rewritten, so SetPortalEntry(portal, false) hides the entry but also
        /// reopens it to every traveller type, because those arguments default to true.
        /// </summary>
        public static Portal SetPortalEntry(Portal portal, bool? visible = true, bool? setAll = null,
            bool player = true, bool playerProjectile = true, bool enemy = true, bool enemyProjectile = true, bool other = true)
        {
            if (visible != null)
                ConfigurePortalRender(portal, PortalSideFlags.In, (bool)visible);
            if (setAll != null)
            {
                player = (bool)setAll;
                playerProjectile = (bool)setAll;
                enemy = (bool)setAll;
                enemyProjectile = (bool)setAll;
                other = (bool)setAll;
            }

            ConfigurePortalEntryTravel(portal, PortalTravellerFlags.Player, player);
            ConfigurePortalEntryTravel(portal, PortalTravellerFlags.PlayerProjectile, playerProjectile);
            ConfigurePortalEntryTravel(portal, PortalTravellerFlags.Enemy, enemy);
            ConfigurePortalEntryTravel(portal, PortalTravellerFlags.EnemyProjectile, enemyProjectile);
            ConfigurePortalEntryTravel(portal, PortalTravellerFlags.Other, other);
            return portal;
        }

        /// <summary>
        /// Same rules as SetPortalEntry, applied to the Out render bit and to exitTravelFlags.
        /// </summary>
        public static Portal SetPortalExit(Portal portal, bool? visible = true, bool? setAll = null,
            bool player = true, bool playerProjectile = true, bool enemy = true, bool enemyProjectile = true, bool other = true)
        {
            if (visible != null)
                ConfigurePortalRender(portal, PortalSideFlags.Out, (bool)visible);
            if (setAll != null)
            {
                player = (bool)setAll;
                playerProjectile = (bool)setAll;
                enemy = (bool)setAll;
                enemyProjectile = (bool)setAll;
                other = (bool)setAll;
            }

            ConfigurePortalExitTravel(portal, PortalTravellerFlags.Player, player);
            ConfigurePortalExitTravel(portal, PortalTravellerFlags.PlayerProjectile, playerProjectile);
            ConfigurePortalExitTravel(portal, PortalTravellerFlags.Enemy, enemy);
            ConfigurePortalExitTravel(portal, PortalTravellerFlags.EnemyProjectile, enemyProjectile);
            ConfigurePortalExitTravel(portal, PortalTravellerFlags.Other, other);
            return portal;
        }

        /// <summary>
        /// Sets or clears the bit for one side and keeps the other. For example, if renderSettings
        /// holds In and Out, hiding In leaves just Out, and showing a side that is already shown
        /// changes nothing.
        /// </summary>
        private static Portal ConfigurePortalRender(Portal portal, PortalSideFlags flag, bool visible)
        {
            portal.renderSettings = visible ? portal.renderSettings | flag : portal.renderSettings & ~flag;
            return portal;
        }

        /// <summary>
        /// Adds or removes one traveller type in the entry mask with OR or AND-NOT, leaving the
        /// bits of the other types as they were.
        /// </summary>
        private static Portal ConfigurePortalEntryTravel(Portal portal, PortalTravellerFlags flag, bool canTravel)
        {
            portal.entryTravelFlags = canTravel ? portal.entryTravelFlags | flag : portal.entryTravelFlags & ~flag;
            return portal;
        }

        /// <summary>
        /// Same as the entry helper, applied to exitTravelFlags.
        /// </summary>
        private static Portal ConfigurePortalExitTravel(Portal portal, PortalTravellerFlags flag, bool canTravel)
        {
            portal.exitTravelFlags = canTravel ? portal.exitTravelFlags | flag : portal.exitTravelFlags & ~flag;
            return portal;
        }
    }
}
