/*
 * Builds the map border by cloning three template walls and parenting every clone to this object:
 * left and right clones stack downward one renderer height apart, and bottom clones run rightward
 * one renderer width apart. SpawnWalls reads MapController's size and
 * LevelController.currentLevelData, so both must be set first.
 */
using UnityEngine;


public class AdminWallController : Singleton<AdminWallController> 
{
	public GameObject LeftWall;
	public GameObject RightWall;
	public GameObject downWall;

	public AdminWallController()
	{
		Instance = this;
	}

	public void SpawnWalls()
	{
		// Integer division plus one: a height of 23 gives 23 / 5 = 4, so each side gets 5 clones.
		int leftWallsCount = MapController.MAP_HEIGTH / 5;

		Vector3 rightWallPosition = RightWall.transform.position;
		rightWallPosition.x += MapController.MAP_WIDTH - 52;
		RightWall.transform.position = rightWallPosition;

		for (int i = 0; i < leftWallsCount+1; i++)
		{
			SpawnWall(LeftWall,i);
			SpawnWall(RightWall,i);
		}

		int downWallsCount = MapController.MAP_WIDTH / 5;

		downWall.transform.position = new Vector3(downWall.transform.position.x,
			-LevelController.currentLevelData.DownStonesHeight-downWall.GetComponent<Renderer>().bounds.size.y/2+0.8f);

		for (int j = 0; j < downWallsCount + 1; j++)
		{
			SpawnDownWall(downWall, j);
		}
	}

	public void SpawnDownWall(GameObject original , int j)
	{
		GameObject wall = Instantiate(original);
		wall.transform.parent = transform;
		// Clone j sits (j + 1) widths right of the template, so the template stays the first tile.
		wall.transform.position = new Vector3(original.transform.position.x + original.GetComponent<Renderer>().bounds.size.x * (j + 1), original.transform.position.y, 0);
	}

	private void SpawnWall(GameObject original, int i)
	{
		GameObject wall = Instantiate(original);
		wall.transform.parent = transform;
		wall.transform.position = new Vector3(original.transform.position.x, original.transform.position.y - original.GetComponent<Renderer>().bounds.size.y * (i + 1), 0);
	}
}
