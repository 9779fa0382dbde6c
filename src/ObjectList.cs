/*
 * Looks up escape-mode sprites from serialized arrays. Tool, item and drop icons are matched by
 * sprite name against the asset name on the VO that ObjectManager returns for an id, and the hole
 * sprite is chosen from level progress.
 */
using UnityEngine;

/**
 * 逃逸模式的资源列表
 */
public class ObjectList : MonoSingleton<ObjectList> {

    [SerializeField]
    private Sprite[] escapeToolSprites;
    [SerializeField]
    private Sprite[] escapeItemSprites;
    [SerializeField]
    private Sprite[] escapeDropItemSprites;
    [SerializeField]
    private Sprite[] holeSprites;

    /// <summary>获取工具小图标</summary>
    public Sprite GetToolSprite(int toolId) {
        ToolVO vo = ObjectManager.GetToolVoById(toolId);
        // Returns null when no VO exists for the id.
        return null == vo ? null : CollectionHelper.Find(this.escapeToolSprites, x => x.name == vo.AssetName);
    }

    /// <summary>获取道具小图标</summary>
    public Sprite GetItemSprite(int itemId) {
        ItemVO vo = ObjectManager.GetItemVoById(itemId);
        return null == vo ? null : CollectionHelper.Find(this.escapeItemSprites, x => x.name == vo.AssetName);
    }

    /// <summary>获取道具掉落小图标</summary>
    public Sprite GetItemDropSprite(int itemId) {
        ItemVO vo = ObjectManager.GetItemVoById(itemId);
        return null == vo ? null : CollectionHelper.Find(this.escapeDropItemSprites, x => x.name == vo.DropAssetName);
    }

    /// <summary>获取掉落物的图片<see cref="ICollectable"/></summary>
    public Sprite GetDropObjectSprite(ICollectable collectable) {
        return collectable.IsTool ? this.GetToolSprite(collectable.GetId()) : this.GetItemDropSprite(collectable.GetId());
    }

    public Sprite GetHoleSprite() {
       if (ObjectManager.CurrentTunnelLength == 0) {
            return null;
       }
       // 51 / Length is integer division. With 5 sprites each one covers 10 levels, so
       // MaxPassedLevel 23 gives index 2 and sprite 1. MaxPassedLevel 60 gives 6, which is clamped
       // to 5, and selects sprite 4.
       float deltaLength = 51 / this.holeSprites.Length;
       var currentSpriteIndex = (int) (GameData.MaxPassedLevel / deltaLength);
       if (currentSpriteIndex > this.holeSprites.Length) {
            currentSpriteIndex = this.holeSprites.Length;
       }
       return this.holeSprites[currentSpriteIndex - 1 >= 0 ? currentSpriteIndex - 1 : 0];
    }
}
