/*
 * Places the party and enemy anchor transforms onto preset slot layouts chosen by the party and
 * enemy counts. It also keeps enemyPositionStart at the middle slot of the three-enemy layout.
 * OnEnable runs both setups. SetNextWavePosition turns the whole battlefield a quarter turn about
 * Y and refreshes that start point.
 */
using UnityEngine;

namespace RENNOTIA.TBC {
  /// <summary>
  /// Battlefield includes the prefab for each part of the battlefield to be able to move a group
  /// of elements in the battlefield system.
  /// </summary>
  public class Battlefield : MonoBehaviour {
    public Transform[] partyPositions;
    public Transform[] party1Chara;
    public Transform[] party2Chara;
    public Transform[] party3Chara;
    public Transform[] party4Chara;
    public Transform[] enemy1Chara;
    public Transform[] enemy2Chara;
    public Transform[] enemy3Chara;
    public Transform[] enemyPositions;
    public Transform startPosition;
    public Vector3 enemyPositionStart;
    public int numberOfSlots = 7;
    public int nChara = 4;
    public int nEnemy = 3;

    void OnEnable() {
      SetupPlayerParty();
      SetupEnemiesParty();
    }

    void OnDisable() { }

    public void SetupPlayerParty() {
      float startingX = -5.0f;
      float endingX = 5.0f;
      float midPosition = (endingX - startingX) / nChara;
      // nChara must be 1 to 4, the matching layout must exist, and partyPositions must hold at
      // least nChara entries; other values leave chara as an array of nulls. Example: nChara 3
      // copies the first three party3Chara positions.
      Transform[] chara = new Transform[4];
      switch (nChara) {
        case 1:
          chara = party1Chara;
          break;
        case 2:
          chara = party2Chara;
          break;
        case 3:
          chara = party3Chara;
          break;
        case 4:
          chara = party4Chara;
          break;
      }
      for (int i = 0; i < nChara; i++) {
        partyPositions[i].position = chara[i].position;
      }
    }

    public void SetupEnemiesParty() {
      float startingX = -0.5f;
      float endingX = 0.5f;
      float midPosition = (endingX - startingX) / nEnemy;
      Transform[] chara = new Transform[4];
      switch (nEnemy) {
        case 1:
          chara = enemy1Chara;
          break;
        case 2:
          chara = enemy2Chara;
          break;
        case 3:
          chara = enemy3Chara;
          break;
      }
      UpdateStartingPosition();
      // Enemy slots copy both position and rotation, while party slots take position only. nEnemy
      // must be 1 to 3.
      for (int i = 0; i < nEnemy; i++) {
        enemyPositions[i].position = chara[i].position;
        enemyPositions[i].rotation = chara[i].rotation;
      }
    }

    internal void UpdateStartingPosition() {
      // Uses the three-enemy layout whatever nEnemy is. Integer division picks the middle element,
      // which is index 1 for a length of 3.
      enemyPositionStart = enemy3Chara[enemy3Chara.Length / 2].position;
    }

    public void SetNextWavePosition() {
      // Rotate works in local space, and children of this object turn with it. The start point is
      // then read again.
      transform.Rotate(new Vector3(0f, 90f, 0f));
      UpdateStartingPosition();
    }
  }
}
