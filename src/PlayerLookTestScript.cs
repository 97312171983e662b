/*
 * Moves the object each frame from the keyboard axes: Horizontal along forward and Vertical along
 * negative right, normalized so diagonal input is not faster, at speed units per second.
 */
using UnityEngine;

public class PlayerLookTestScript : MonoBehaviour {
  public float speed = 0.0f;

  public Vector3 MyMove;

  void Start() {
  }

  // Update is called once per frame
  void Update() {
    MoveInput();
  }

  private void MoveInput() {
    float moveX = Input.GetAxis("Horizontal");
    float moveZ = Input.GetAxis("Vertical");
    MyMove = moveX * transform.forward - moveZ * transform.right;
    MyMove.Normalize();
    transform.position += MyMove * speed * Time.deltaTime;
  }
}
