/*
 * Sets up one pooled floor tile from a packed cell value: the low 8 bits give a color index and
 * bits 8–15 give the surface type. Init hides every optional visual, then shows only the ones that
 * surface needs and builds a fresh material in the cell color. SetBinary reruns Init at the stored
 * position, while SetFloorType and the needle methods change the type later without rebuilding the
 * tile.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class FloorObject : PoolObject {
	
	/// <summary>
	/// Read by GetFloorType and changed by Init, SetFloorType, NeedleOn and NeedleOff.
	/// </summary>
	[SerializeField]
	private FloorType floorType;
	
	// シェーダ
	public Shader shader;
	
	// メッシュレンダラー
	public MeshRenderer meshRenderer;
	
	// マテリアル
	private Material material;
	
	// 動く/動かない床の場合 FloorQuad をnot Active
	public GameObject FloorQuadGo;
	
	/// <summary>
	/// Init indexes puddle shapes 0 to 3, so at least four entries are needed.
	/// </summary>
	public List<Sprite> ListPuddleSprites;
	
	public Sprite iceSp;
	
	public Sprite ArrowSp;
	public SpriteRenderer FloorImage;
	
	// 水溜りの場合
	public GameObject PuddleGo;
	public GameObject PuddleAwaGo;
	public SpriteRenderer PuddleRenderer;
	public SpriteRenderer PuddleAwaRenderer;
	
	// トゲ床／押し込み床の場合
	public Sprite NeedleOnSp, NeedleOffSp;
	
	public int cx, cy;
	
	public static PoolManager<FloorObject> Pool = null;
	
	/// <summary>
	/// OFFのスプライトに変更してから属性をトゲ床OFFに変更
	/// </summary>
	public void NeedleOff() {
		
		// Needle toggles swap only the sprite and the type; the image position and scale set by
		// Init stay as they are.
		floorType = FloorType.NEEDLE_OFF;
		
		// もとの色付きスプライトに変更
		FloorImage.sprite = NeedleOffSp;
	}
	
	/// <summary>
	/// ONのスプライトに変更してから属性をトゲ床ONに変更
	/// </summary>
	public void NeedleOn() {
		floorType = FloorType.NEEDLE_ON;
		
		FloorImage.sprite = NeedleOnSp;
	}
	
	/// <summary>
	/// 床の初期化
	/// </summary>
	/// <param name="x">X座標</param>
	/// <param name="y">Y座標</param>
	/// <param name="cellBinary">共通クラスの定義したフラグ</param>
	public void Init(int x, int y, int cellBinary) {
		
		// cx,cy設定
		cx = x;
		cy = y;
		
		// パネルの色情報を渡す
		int colorBinary = cellBinary & 0xFF;
		
		// デフォルトでは非表示にしておく
		FloorImage.gameObject.SetActive(false);
		// Everything starts hidden so that a second Init, such as one through SetBinary, does not
		// keep visuals from the first.
		FloorQuadGo.SetActive(false);
		PuddleGo.SetActive(false);
		PuddleAwaGo.SetActive(false);
		
		// 床のcolor == cell上の情報(データ化)
		Color32 color = FillColors.GetColor32FromBinary(colorBinary);
		// Default material in the cell color; the NORMAL branch and several others replace it with
		// their own.
		material = new Material(shader);
		material.color = color;
		meshRenderer.material = material;
		
		// For example, cell 0x0203 gives color 3 and surface 0x0200.
		int surfaceType = cellBinary & 0xFF00;
		
		// 通常の床
		if (surfaceType == BitFlags.BIT_STAGE_FLOOR_NORMAL) {
			floorType = FloorType.NORMAL;
			gameObject.name = "Floor";
			FloorQuadGo.SetActive(true);
			
			// データから ＲＧＢ Ａｌｐｈａ とってくる
			Color32 existFloorColor = FillColors.GetColor32FromBinary(colorBinary);
			Color32 baseWhiteColor = FillColors.GetColor32FromName(DefinedColor.FloorBase);
			// Mixes 10% of the cell color into the base color; per channel, base 255 and cell 55
			// give 255 + (55 − 255) × 0.1 = 235.
			Color32 lerpFloorColor = Color32.Lerp(baseWhiteColor, existFloorColor, 0.1f);
			
			// A cell that also carries a movable sticky cube shows the plain base color with no
			// tint.
			if ((cellBinary & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY1 ||
			    (cellBinary & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY2 ||
			    (cellBinary & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY3 ||
			    (cellBinary & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY4) {
				// 粘床の場合はこれはなし
				lerpFloorColor = baseWhiteColor;
			}
			
			// マテリアルの色を変更
			material = new Material(shader);
			material.color = lerpFloorColor;
			meshRenderer.material = material;
		}
		else if (surfaceType == BitFlags.BIT_STAGE_FLOOR_STICKY) {
			floorType = FloorType.STICKY;
			gameObject.name = "Sticky";
			FloorQuadGo.SetActive(true);
		}
		else if (surfaceType == BitFlags.BIT_STAGE_FLOOR_PUDDLE) {
			floorType = FloorType.PUDDLE;
			gameObject.name = "Puddle";
			PuddleGo.SetActive(true);
			// 水溜りの色
			PuddleRenderer.color = FillColors.GetColor32FromBinary(colorBinary);
			
			// 水溜りの色によって水溜りの形を変更する
			if (colorBinary == 11 || colorBinary == 3) {
				// Shape follows the color index: 11 or 3 use sprite 3, 9 uses 0, 8 or 7 use 1, and
				// any other color uses 2.
				PuddleRenderer.sprite = ListPuddleSprites[3];
			}
			else if (colorBinary == 9) {
				PuddleRenderer.sprite = ListPuddleSprites[0];
			}
			else if (colorBinary == 8 || colorBinary == 7) {
				PuddleRenderer.sprite = ListPuddleSprites[1];
			}
			else {
				PuddleRenderer.sprite = ListPuddleSprites[2];
			}
		}
		else if (surfaceType == BitFlags.BIT_STAGE_FLOOR_PUDDLE_HOLE) {
			floorType = FloorType.PUDDLE_HOLE;
			gameObject.name = "PuddleHole";
			PuddleGo.SetActive(true);
			PuddleRenderer.color = FillColors.GetColor32FromBinary(colorBinary);
			PuddleRenderer.sprite = ListPuddleSprites[0];
			PuddleAwaGo.SetActive(true);
			
			// 水溜まりから出る白い泡
			Color32 existFloorColor = FillColors.GetColor32FromBinary(colorBinary);
			Color32 whiteColor = FillColors.GetColor32FromName(DefinedColor.White);
			// ほとんど白の色に近い色と、フタする水溜りの色の色の調整をしている
			Color32 lerpFloorColor = Color32.Lerp(whiteColor, existFloorColor, 0.6f);
			PuddleAwaRenderer.color = lerpFloorColor;
		}
		else if (surfaceType == BitFlags.BIT_STAGE_FLOOR_SLIP) {
			floorType = FloorType.SLIP;
			gameObject.name = "Slip";
			FloorQuadGo.SetActive(true);
			material = new Material(shader);
			material.color = FillColors.GetColor32FromBinary(colorBinary);
			meshRenderer.material = material;
			PuddleGo.SetActive(true);
			PuddleRenderer.sprite = iceSp;
			// The ice overlay reuses the puddle renderer with a fixed pale tint instead of the
			// cell color.
			PuddleRenderer.color = new Color32(225, 247, 253, 255);
		}
		else if (surfaceType == BitFlags.BIT_STAGE_FLOOR_SAMECOLOR) {
			floorType = FloorType.SAMECOLOR;
			gameObject.name = "SameColor";
			// Here the quad stays off and only the arrow sprite, tinted with the cell color, is
			// shown.
			FloorQuadGo.SetActive(false);
			PuddleGo.SetActive(true);
			PuddleRenderer.sprite = ArrowSp;
			PuddleRenderer.color = FillColors.GetColor32FromBinary(colorBinary);
		}
		else if (surfaceType == BitFlags.BIT_STAGE_FLOOR_NEEDLE_ON) {
			floorType = FloorType.NEEDLE_ON;
			gameObject.name = "Needle";
			FloorImage.gameObject.SetActive(true);
			FloorImage.sprite = NeedleOnSp;
			// The needle image is offset and scaled to 0.6 inside the tile; the NEEDLE_OFF branch
			// uses the same values, so both states line up.
			Vector3 pos = FloorImage.transform.localPosition;
			pos.x = 0.178f;
			pos.z = -0.18f;
			FloorImage.transform.localPosition = pos;
			FloorImage.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			FloorQuadGo.SetActive(true);
			material = new Material(shader);
			material.color = FillColors.GetColor32FromBinary(colorBinary);
			meshRenderer.material = material;
		}
		else if (surfaceType == BitFlags.BIT_STAGE_FLOOR_NEEDLE_OFF) {
			floorType = FloorType.NEEDLE_OFF;
			gameObject.name = "Needle";
			FloorImage.gameObject.SetActive(true);
			FloorImage.sprite = NeedleOffSp;
			Vector3 pos = FloorImage.transform.localPosition;
			pos.x = 0.178f;
			pos.z = -0.18f;
			FloorImage.transform.localPosition = pos;
			FloorImage.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			FloorQuadGo.SetActive(true);
			material = new Material(shader);
			material.color = FillColors.GetColor32FromBinary(colorBinary);
			meshRenderer.material = material;
		}
		else if (surfaceType == BitFlags.BIT_STAGE_FLOOR_NEEDLE_SWITCH) {
			floorType = FloorType.SWITCH_NEEDLE;
			gameObject.name = "NeedleSwitch";
			FloorQuadGo.SetActive(true);
			material = new Material(shader);
			material.color = FillColors.GetColor32FromBinary(colorBinary);
			meshRenderer.material = material;
		}
		else if (surfaceType == 0 && colorBinary != 0) {
			floorType = FloorType.RIM;
			gameObject.name = "Rim";
			FloorQuadGo.SetActive(true);
			material = new Material(shader);
			material.color = FillColors.GetColor32FromBinary(colorBinary);
			meshRenderer.material = material;
		}
	}
	
	public void SetBinary(int cellBinary) {
		// Rebuilds the tile from a new cell value while keeping cx and cy.
		Init(cx, cy, cellBinary);
	}
	
	public FloorType GetFloorType() {
		return floorType;
	}
	
	/// <summary>
	/// Only the type changes here. Sprites and materials stay as they are, except that the bubbles
	/// are hidden for any type other than PUDDLE_HOLE.
	/// </summary>
	public void SetFloorType(FloorType fType) {
		
		// 上書き
		floorType = fType;
		
		// 水溜まりの蓋以外なら泡は非表示
		if (floorType != FloorType.PUDDLE_HOLE) {
			PuddleAwaGo.SetActive(false);
		}
	}
}
