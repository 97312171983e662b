/*
 * Hands out priority numbers per object type, counting down within each type's own range and
 * wrapping back to the top. Infantry is split further into bands chosen by radius. Awake builds
 * the tables and sets link, so GetLastPriority must not be called before it.
 */
using System.Collections.Generic;
using UnityEngine;
using SeldaLio;

public class PriorityGenerator : MonoBehaviour {
  public static PriorityGenerator link;

  /// <summary>
  /// min and max bound the range; last is the next value to return.
  /// </summary>
  struct Mix_max_last {
    public int min;
    public int last;
    public int max;
  }

  Dictionary<ObjectType, Mix_max_last> GeneratePriority;
  Dictionary<float, Mix_max_last> GeneratePriorityForinfantry;

  void Awake() {
    link = this;
    GeneratePriority = new Dictionary<ObjectType, Mix_max_last>();
    GeneratePriority.Add(ObjectType.BARRACK, new Mix_max_last {min = 2, last = 2, max = 9});
    GeneratePriority.Add(ObjectType.CASTLE, new Mix_max_last {min = 0, last = 1, max = 1});
    GeneratePriority.Add(ObjectType.TOWER, new Mix_max_last {min = 2, last = 2, max = 9});
    GeneratePriority.Add(ObjectType.INFANTRY, new Mix_max_last {min = 51, last = 79, max = 79});
    GeneratePriority.Add(ObjectType.PANZER, new Mix_max_last {min = 10, last = 50, max = 50});
    GeneratePriority.Add(ObjectType.NONE, new Mix_max_last {min = 80, last = 99, max = 99});

    GeneratePriorityForinfantry = new Dictionary<float, Mix_max_last>();
    GeneratePriorityForinfantry.Add(21.0f, new Mix_max_last {min = 51, last = 61, max = 61});
    GeneratePriorityForinfantry.Add(16.0f, new Mix_max_last {min = 62, last = 69, max = 69});
    GeneratePriorityForinfantry.Add(0f, new Mix_max_last {min = 70, last = 79, max = 79});
  }

  /// <summary>
  /// Returns element.last and then stores the next value: one lower, or max when that would drop
  /// below min. For TOWER, the first call returns 2 and stores 9, and later calls return 9, 8, down
  /// to 2 again. Any type missing from the table uses the NONE range, 80 to 99.
  /// </summary>
  public int GetLastPriority(ObjectType type, float radius) {
    int result = 0;
    if(!GeneratePriority.ContainsKey(type)) {
      type = ObjectType.NONE;
    }
    if(type == ObjectType.INFANTRY) {
      Mix_max_last element = GeneratePriority[type];
      float key = -1.0f;
      // Takes the first key in enumeration order that is not above radius. The keys were added as
      // 21, 16 and 0, so in that order radius 18 skips 21 and uses the 16 band, 62 to 69.
      foreach (var item in GeneratePriorityForinfantry.Keys) {
        if(item <= radius) {
          GeneratePriorityForinfantry.TryGetValue(item, out element);
          key = item;
          break;
        }
      }
      result = element.last;
      element.last = element.last - 1 < element.min ? element.max: element.last - 1;
      // A negative radius matches no band, so the general INFANTRY entry, 51 to 79, is advanced
      // instead.
      if (key == -1.0f) {
        GeneratePriority[type] = element; 
      }
      else {
        // Mix_max_last is a struct, so the changed copy has to be written back, or the counter
        // would never move.
        GeneratePriorityForinfantry[key] = element;
      }


    }
    else {
      Mix_max_last element = GeneratePriority[type];
      result = element.last;
      element.last = element.last - 1 < element.min ? element.max : element.last - 1;
      GeneratePriority[type] = element;
    }
    return result;
  }
}
