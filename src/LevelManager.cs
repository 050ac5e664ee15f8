/*
 * Builds the level as a vertical chain of spiral tracks drawn from a pool and hands their floors
 * out one at a time. Start places two tracks below the default one. Each time the player exhausts
 * a track's floors, GetNextSpiralFloor moves it from the waiting queue to the used queue and
 * CreateNewSpiral adds another, until the level's ply count is reached and a level-end particle is
 * placed on the last track. Old used tracks go back to their pool once six tracks are held.
 */
using TalroDor.Spiral;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LevelManager: MonoBehaviour
{
    /// <summary>
    /// Single instance; a second LevelManager destroys its own game object in Awake.
    /// </summary>
    public static LevelManager instance = null;

    [SerializeField]
    private BackgroundManager backgroundManager;

    ColorManager colorManager; // 색 관리 매니저
    [SerializeField]
    private Track defaultTrack; // 기본 발판
    [SerializeField]
    GamePools gamePools; // 복제될 빙글

    [SerializeField]
    ParticleSystem levelReward; // 레벨 클리어 파티클 팝업

    Vector3 nextTrackPosition; // 다음 빙글판 위치
    int trackCount; // 빙글 생성 갯수 카운트 (끝점을 찾기 위해)
    private LevelData currentLevelData;

    ObstacleBuilder obstacleBuidler;

    Vector3 levelEndPosition;
    bool IsCreateLevelEnd;

    ParticleSystem levelEnd;

    private Queue<Track> unusedTrack = new Queue<Track>(); // 최장 6개 대기
    private Queue<Track> usedTrack = new Queue<Track>(); // 최장 4개 사라짐




    private Queue<TrackFloor> spiralFloors = new Queue<TrackFloor>();  //floors in one spiral

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        colorManager = new ColorManager();

        backgroundManager.BackgroundStart(colorManager.GardientColor.ToList());

        // PlayerPrefs.GetInt returns 0 when the key is absent, so a fresh install starts at level
        // 0 with 10 plies.
        currentLevelData = new LevelData(PlayerPrefs.GetInt(Consts.PLAYERPREF_CURRENT_LEVEL));
    }

    void Start()
    {
        IsCreateLevelEnd = false;

        obstacleBuidler = new ObstacleBuilder();

        trackCount = 0;

        defaultTrack.ResetDefalutTrack();

        // Each track sits 3.83 units below the previous one, starting from the default track.
        nextTrackPosition = NextTrackPosition(defaultTrack.transform.position);

        CreateNewSpiral();
        // 처음 화면에 보여줄 2개의 빙글을 생성해 둔다

        CreateNewSpiral();
    }

    public void AddNextBackground()
    {
        backgroundManager.AddNextBackground(colorManager.GardientColor.ToList());
    }
    public GardientColor GetBackgroundGardientColor()
    {
        return colorManager.GardientColor;
    }

    public Color GetFloorColor()
    {
        return colorManager.GetSpiralFloorColor();
    }

    public void CreateNewSpiral()
    {
  
        Track newTrack = gamePools.GetSprial(); // 풀에서 복제품 가져와 

        ObstacleType outerObstacle; // 외부 장애물
        ObstacleType innerObstacle; // 내부 장애물

        // Only the very first spiral, created when both queues are empty, gets no inner obstacle.
        if(unusedTrack.Count + usedTrack.Count == 0) // 빙글 대기시키거나 놓고간 빙글이 없을 떄
        {
            outerObstacle = obstacleBuidler.RandomObstacleType(currentLevelData.level); // 외부 장애물 랜덤 생성
            innerObstacle = ObstacleType.NoObstacle; // 내부는 장애물 없음
        }
        else
        {
            outerObstacle = obstacleBuidler.RandomObstacleType(currentLevelData.level); // 외부 장애물 랜덤 생성
            innerObstacle = obstacleBuidler.RandomObstacleType(currentLevelData.level); // 내부 장애물 랜덤 생성
        }

        newTrack.ResetTrack(outerObstacle, innerObstacle);// 빙글의 장애물을 종류를 설정

        newTrack.transform.position = nextTrackPosition; // 빙글의 위치 설정
        levelEndPosition = newTrack.GetEndPosition(); // 현재 빙글의 끝 위치 얻는다. (마지막 빙글 위에 '레벨 클리어'를 팝업 할 때 사용 됨)
        nextTrackPosition = NextTrackPosition(newTrack.transform.position); // 다음 빙글의 위치 미리 계산

        unusedTrack.Enqueue(newTrack); // 대기 바구니에 넣기
        trackCount++; // 빙글 생성 카운트 증가

        // In normal play the waiting queue holds two tracks, so this first fires when the fourth
        // track is taken, returning the oldest used track and leaving five held.
        if (unusedTrack.Count + usedTrack.Count >= 6) // [사용된 빙글 바구니]와 [대기중인 빙글 바구니]의 수가 최장 6개 이상이 된 경우
        {
            Track returnTrack = usedTrack.Dequeue();
            returnTrack.GetComponent<PooledObject>().pool.ReturnObject(returnTrack.gameObject); // 가장 먼저 사용된 빙글을 풀에다 반환시켜준다.
        }
    }

    public TrackFloor GetNextSpiralFloor()
    {
        if (spiralFloors.Count <=0) // 현재 빙글을 다 소진했을 경우
        {
            // A null return means every created track has been played; the caller must handle it,
            // and camera following is switched off here.
            if (unusedTrack.Count == 0) // 생성해 놓은 빙글이 없다는 것은 끝났음을 뜻함
            {
                Camera.main.GetComponent<CameraFollow>().enabled = false;
                return null;
            }

            Track track = unusedTrack.Dequeue(); // 빙글 하나 가져옴
            spiralFloors =
                track.GetFloorQueue(); // 그 빙글의 각 층을 queue에 넣어둠
            usedTrack.Enqueue(track); // 사용된 빙글 바구니에 넣어줌

            // trackCount counts created tracks, including the two from Start; with 10 plies,
            // creation stops after the tenth, and the next time a track is taken the level end is
            // placed at the tenth track's end position.
            if (trackCount == currentLevelData.plies) // 설정값 만큼 빙글을 다 만들었다면 생성 x (언제 end가 될지 모름) 이후는 Layer가 Ground인 발판에 부딪쳤을 때 레벨 끝낸다.
            {
                if(IsCreateLevelEnd == false)
                    CreateLevelEnd(); 
            }
            else
            {
                CreateNewSpiral(); // 그리고 다음에 나올 빙글을 하나 생성시켜 둔다.
            }
        }

        return spiralFloors.Dequeue(); // spirall floor queue에서 하나를 뽑아서 반환
    }

    Vector3 NextTrackPosition(Vector3 _lastPosition)
    {
        return new Vector3(_lastPosition.x, _lastPosition.y - 3.83f, _lastPosition.z); // 다음 발판의 y축 값은 마지막 값의 -3.83
    }

    void CreateLevelEnd()
    {
        IsCreateLevelEnd = true;
        // Lifts the particle 0.5 units above the last track's end point.
        levelEndPosition.y += 0.5f;

        levelEnd = Instantiate(levelReward, levelEndPosition, Quaternion.identity);
    }

    public void DestroyLevelEnd()
    {
        // Valid only after CreateLevelEnd has instantiated levelEnd.
        Destroy(levelEnd.gameObject);
    }

    public GameObject GetWall()
    {
        return gamePools.GetObstacle();
    }

    public int GetCurrentLevel()
    {
        return currentLevelData.level;
    }

    public int GetTotalPlies()
    {
        return currentLevelData.plies;
    }
}
