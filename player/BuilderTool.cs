/*
 * The level-building tool as the level scene holds it, out of the way beside the level: the
 * ObjectBuilderScript with its marker, the placer that takes the pieces, and the sprite pieces it
 * places, as prefabs kept out of the scene.
 */
using UnityEngine;

namespace Player
{
    public static class BuilderTool
    {
        public static void Build(LevelController level)
        {
            ObjectBuilderScript builder = Kit.Obj<ObjectBuilderScript>("ObjectBuilderScript");
            builder.transform.SetParent(level.transform.parent, false);
            builder.transform.localPosition = new Vector3(-15f, 10f, 0f);
            builder.Marker = Kit.Obj<MarkerPointer>("Marker", builder.gameObject);

            // The pieces lie at (x, 0, y) in the placer: turned so, they land on the marker's cell.
            builder.PlacerCurrent = Kit.Obj("PlacerCurrent", builder.gameObject);
            builder.PlacerCurrent.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);

            builder.SpriteLobDirectPref = Piece("SpriteLobDirect");
            builder.SpriteLobTurnPref = Piece("SpriteLobTurn");
            builder.SpriteLobCrossPref = Piece("SpriteLobCross");
            builder.SpriteLobStopPref = Piece("SpriteLobStop");
        }

        static GameObject Piece(string name)
        {
            Resources.Add("Builder/" + name, () =>
            {
                SpriteRenderer piece = Kit.Obj<SpriteRenderer>(name);
                piece.sprite = new Sprite { name = name };
                return piece.gameObject;
            });
            return Resources.Load<GameObject>("Builder/" + name);
        }
    }
}
