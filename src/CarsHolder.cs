/*
 * Builds four pools of looping traffic at a crossing and moves them every frame. Awake turns
 * carMaxCount into an odd grid size per pool and spawns that many rows of random car prefabs in
 * each pool. It places each pool with a further 90-degree turn plus that pool's offset. Update
 * moves every pool by speed times frame time. CarPool slides its rows along local X, and each time
 * carsDelta has been covered it sends the leading row back by the full length, so the traffic
 * repeats.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarsHolder : MonoBehaviour
{
    readonly CarPool[] carPools = new CarPool[4];
    [SerializeField] List<Transform> carPrefabs;
    [SerializeField] float speed;
    [SerializeField] int carMaxCount;
    [SerializeField] float carsDelta;
    float roadDelta = 25.6f;
    float halfRoadShift = 1f;

    Quaternion rotationRight = Quaternion.Euler(0, 90, 0); 

    readonly Vector3[] crossOffsets =
    new[]
    {
            new Vector3(10, 0, 0), new Vector3(0, 0, 10),
            new Vector3(-8, 0, 0), new Vector3(0, 0, 0)
    };

    private void Awake()
    {
        // For example, carMaxCount 100 gives 25 per pool, a root of 5, which is already odd, so 5
        // rows of 5. A count of 64 gives 16, a root of 4, reduced to 3.
        var carsPerRow = carMaxCount / 4;
        carsPerRow = (int)Mathf.Sqrt(carsPerRow);//сколько машин в 1 строке
        carsPerRow -= (carsPerRow + 1) % 2;  //нечетное ближайшее к строке
        var currentRotation = Quaternion.identity;
        Vector3 startOffset = new Vector3(0, 0, halfRoadShift);

        for (int pool = 0; pool < carPools.Length; pool++)
        {
            carPools[pool] = new CarPool();

            Transform holder = new GameObject(pool.ToString()).transform;
            holder.parent = transform;
            carPools[pool].self = holder;
            carPools[pool].carCount = carsPerRow;

            Transform[] carLines = new Transform[carsPerRow];
            int carHalfCount = carsPerRow / 2;
            for (int i = 0; i < carsPerRow; i++)
            {
                Transform holderRow = new GameObject("row").transform;
                holderRow.parent = holder;

                for (int z = 0; z < carsPerRow; z++)
                {
                    Transform car = Instantiate(carPrefabs[Random.Range(0, carPrefabs.Count)], holderRow);
                    // Cars are centred in their row: with 5 cars, the z offsets run 2, 1, 0, -1,
                    // -2 times roadDelta.
                    car.localPosition = new Vector3(0, 0, (carHalfCount - z) * roadDelta);
                }

                carLines[i] = holderRow;
                carLines[i].localPosition = new Vector3((carHalfCount - i) * carsDelta, 0);
            }

            carPools[pool].cars = carLines;
            carPools[pool].carsDelta = carsDelta;

            // startOffset is rotated along with the pool, so each pool sits halfRoadShift to its
            // own side before its crossing offset is added.
            holder.localPosition = currentRotation * startOffset + crossOffsets[pool];
            holder.localRotation = currentRotation;
            currentRotation *= rotationRight;
        }
    }

    private void Update()
    {
        var distance = Time.deltaTime * speed;
        for (int i = 0; i < carPools.Length; i++)
        {
            carPools[i].Move(distance);
        }
    }
}

class CarPool
{
    public Transform self;
    public Transform[] cars;
    /// <summary>
    /// The number of rows, also used as the modulus when wrapping lastCarIndex.
    /// </summary>
    public int carCount;
    public float carsDelta;
    float curentDistance;
    int lastCarIndex;
    internal void Move(float distance)
    {
        curentDistance += distance;

        var distanceOffset = new Vector3(distance, 0, 0);
        for (int i = 0; i < carCount; i++)
        {
            cars[i].localPosition += distanceOffset;
        }
        // At most one row wraps per call, so any distance beyond carsDelta in one frame is carried
        // over to later frames.
        if (curentDistance > carsDelta)
        {
            curentDistance -= carsDelta;
            // lastCarIndex starts at row 0, which has the largest X and so leads. For example,
            // with 5 rows spaced 10 apart it moves back 50, behind the last row.
            cars[lastCarIndex].localPosition -= new Vector3(carCount * carsDelta, 0);
            lastCarIndex = (lastCarIndex + 1) % carCount;
        }
    }
}
