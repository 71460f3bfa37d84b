/*
 * Places edge-of-screen indicators for supply drops and for living players on the local player's
 * team whose ground position lies outside the camera view. Each UpdateSystem call numbers the
 * shown targets from zero, and CreateIndicator reuses the pooled indicator at that index or
 * fetches a new one. Indicators past the final count go back to WidgetPool, so the list holds only
 * indicators in use. GetOutsidePoint finds where the target leaves the view, and UpdateIndicator
 * turns that into a clamped canvas position and a rotation.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;
using GeometryUtility = UnityEngine.GeometryUtility;
using zaltanix.ui;

namespace zaltanix.killshow
{
	public class OffScreenIndicatorSystem
	{
		[Inject] GameController _gameController;
		[Inject] SupplyDropSystem _supplyDropSystem;
		[Inject] LobbySystem _lobbySystem;
		[Inject] MenuProvider _menuProvider;
		
		const float BORDER_MARGIN = 10; // pixels
		
		List<OffScreenIndicator> _indicators = new List<OffScreenIndicator>();

		public void UpdateSystem()
		{
			var mainCamera = _gameController.gameCamera;
			var canvasRect = _gameController.battleCanvasRect;
			var indicatorIndex = 0;
			for (var i = 0; i < _supplyDropSystem.model.supplyDrops.Count; i++)
			{
				var supplyDropController = _supplyDropSystem.model.supplyDrops[i];
				var position = supplyDropController.cachedTransform.position;
				// Targets are flattened to y = 0, so the projection plane in GetOutsidePoint is
				// the ground plane.
				position.y = 0;
				var outsidePoint = Vector3.zero;
				var outsidePointResult = GetOutsidePoint(mainCamera, position, ref outsidePoint);
				if(!outsidePointResult) continue;

				var indicator = CreateIndicator(indicatorIndex);

				UpdateIndicator(indicator, outsidePoint, mainCamera, canvasRect);
				indicator.SetMode(OffScreenIndicator.eMode.SUPPLY_DROP);

				indicatorIndex++;
			}
			
			var lobbyModel = _lobbySystem.model;
			var localRoomPlayerModel = lobbyModel.localPlayer;

			if (localRoomPlayerModel != null)
			{
				var localTeamId = localRoomPlayerModel.teamId;
				var localTeamModel = lobbyModel.teams[localTeamId];

				for (var i = 0; i < localTeamModel.players.Count; i++)
				{
					var roomPlayerModel = localTeamModel.players[i];
					var characterModel = roomPlayerModel.character;
					// Skipped players do not advance indicatorIndex, so indices stay contiguous.
					if (characterModel.entityModel == null || characterModel.entityModel.state.GetActive(EEntityState.Dead))
						continue;
					var playerController = characterModel.controller;
					var position = playerController.cachedTransform.position;
					position.y = 0;
					var outsidePoint = Vector3.zero;
					var outsidePointResult = GetOutsidePoint(mainCamera, position, ref outsidePoint);
					if(!outsidePointResult) continue;

					var indicator = CreateIndicator(indicatorIndex);

					UpdateIndicator(indicator, outsidePoint, mainCamera, canvasRect);
					indicator.SetMode(OffScreenIndicator.eMode.ALLY);

					indicatorIndex++;
				}
			}

			// recycle unused indicators
			var unusedQuantity = _indicators.Count - indicatorIndex;
			if (unusedQuantity > 0)
			{
				for (var i = indicatorIndex; i < _indicators.Count; i++)
				{
					var indicator = _indicators[i];
					FreeIndicator(indicator);
				}
				// Indicators from indicatorIndex onward were not claimed this update; e.g. 5 held
				// and 3 used frees indices 3 and 4.
				_indicators.RemoveRange(indicatorIndex, unusedQuantity);
			}
		}

		void UpdateIndicator(OffScreenIndicator indicator, Vector3 targetPosition, Camera camera, RectTransform canvasRect)
		{
			Vector3 viewportPosition = camera.WorldToViewportPoint(targetPosition);
	
			// Viewport coordinates (0..1) become offsets from the canvas centre: with a 1000-wide
			// canvas, viewport x 1.2 gives 1200 − 500 = 700.
			Vector2 relativePositionToCanvas = new Vector2((viewportPosition.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f),
				(viewportPosition.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f));

			// Add clamping
			Vector2 clampedPosition = relativePositionToCanvas;
			// Half the canvas size less both margins; with width 1000, margin 10 and no safe area,
			// x is clamped to ±490, so 700 becomes 490.
			var widthBorder = canvasRect.sizeDelta.x / 2 - BORDER_MARGIN - SetCanvasBounds.safeAreaMargin.x;
			clampedPosition.x = Mathf.Clamp(clampedPosition.x, -widthBorder, widthBorder);
			var heightBorder = canvasRect.sizeDelta.y / 2 - BORDER_MARGIN - SetCanvasBounds.safeAreaMargin.y;
			clampedPosition.y = Mathf.Clamp(clampedPosition.y, -heightBorder, heightBorder);
			
			indicator.cachedTransform.anchoredPosition = clampedPosition;

			// The angle is measured from +x to 2·relative − clamped; continuing the example at y =
			// 0 that vector is 910 on x, giving 0 degrees.
			float angle = Vector2.SignedAngle(Vector2.right, relativePositionToCanvas - (clampedPosition - relativePositionToCanvas));
			indicator.SetAngle(angle);
		}

		public void Clear()
		{
			for (var i = 0; i < _indicators.Count; i++)
			{
				var indicator = _indicators[i];
				FreeIndicator(indicator);
			}
			_indicators.Clear();
		}

		private void FreeIndicator(OffScreenIndicator indicator)
		{
			indicator.Hide();
			WidgetPool.instance.unloadObject(indicator.gameObject);
		}

		private const string INDICATOR_PREFAB_NAME = "OffScreenIndicator";
		/// <summary>
		/// Called with index 0, 1, 2… in order each update, so a new indicator is only appended
		/// when index equals Count and lands at that index.
		/// </summary>
		OffScreenIndicator CreateIndicator(int index)
		{
			OffScreenIndicator indicator;
			if (index < _indicators.Count)
			{
				indicator = _indicators[index];
	
			}
			else
			{
				var go = WidgetPool.instance.getObject(INDICATOR_PREFAB_NAME);
				indicator = go.GetComponent<OffScreenIndicator>();
				indicator.Show();
				_indicators.Add(indicator);
			}

			return indicator;
		}

		Vector3 projectOnPlaneY(Vector3 origin, Vector3 direction, float planeY)
		{
			// Distance along direction to reach height planeY; e.g. origin y 20 and direction y
			// −0.5 reaching 0 gives 40.
			float distance = (planeY - origin.y) / direction.y;
			return origin + (direction * distance);
		}
		
		/// <summary>
		/// Returns false when the target is inside the viewport; otherwise writes where a ray from
		/// the camera's forward point on the target's height plane toward the target meets the
		/// nearest tested frustum plane.
		/// </summary>
		bool GetOutsidePoint(Camera mainCamera, Vector3 target, ref Vector3 outsidePoint)
		{
			Vector2 viewportPoint = mainCamera.WorldToViewportPoint(target);
			
			bool isInViewportX = viewportPoint.x > 0 && viewportPoint.x < 1;
			bool isInViewportY = viewportPoint.y > 0 && viewportPoint.y < 1;

			if (isInViewportX && isInViewportY) {
				return false;
			}

			outsidePoint = Vector3.zero;
			
			// project point on plane that is parallel to the camera view and crosses the target Y coordinate
			Vector3 projectedPoint = projectOnPlaneY(mainCamera.transform.position,
				mainCamera.transform.forward, target.y);

			// get camera's frustum planes
			Plane[] frustumPlanes = GeometryUtility.CalculateFrustumPlanes(mainCamera);
			Vector3 direction = Vector3.Normalize(target - projectedPoint);
			Ray ray = new Ray(projectedPoint, direction);
			float rayDistance;
		
			// intersect the ray from projected point to the target with the frustum planes
			float closestDistance = float.MaxValue;
			
			for (int j = 0; j < 4; j++) // the 5th plane is the far plane, so we can get away with just 4 planes
			{
				if (!frustumPlanes[j].Raycast(ray, out rayDistance)) continue;
	
				if (rayDistance <= 0 || rayDistance >= closestDistance) continue;
	
				outsidePoint = projectedPoint + direction * rayDistance;
				closestDistance = rayDistance;
			}

			// If no tested plane is hit ahead of the ray, outsidePoint stays Vector3.zero and the
			// method still returns true.
			return true;
		}
	}
}
