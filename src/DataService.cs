/*
 * Wraps one SQLite connection to a fixed database file and offers create, read, save and delete
 * calls for courses, holes, tees, players, rounds, round players and round holes. Each save
 * inserts when ID is 0, which lets auto-increment fill the ID, and updates otherwise. Deleting a
 * course or round first removes its child rows. Creating, dropping and round deletion also reach
 * every game in App.Games, so App.Games must be filled before CreateTables runs, as App.OnStart
 * does.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using branoria;
using System.Linq.Expressions;
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace branoria
{
    public class DataService
    {

        /// <summary>
        /// Opened once in the constructor and handed out through Connection, so games and callers
        /// share this same connection.
        /// </summary>
        private SQLiteConnection _connection;

        public DataService()
        {
            // Passing false stores DateTime values such as Round.Time as text rather than as
            // ticks.
            _connection = new SQLiteConnection(GetPath(), false);

        }

        public SQLiteConnection Connection
        {
            get { return _connection; }
        }

        public void CreateTables(){
            // With CreateFlags.None, sqlite-net creates a missing table and adds columns for new
            // properties to an existing one, keeping existing rows, so this runs on every start.
            _connection.CreateTable<Course> (CreateFlags.None);
            _connection.CreateTable<CourseHole> (CreateFlags.None);
            _connection.CreateTable<Player> (CreateFlags.None);
            _connection.CreateTable<CourseTee> (CreateFlags.None);
            _connection.CreateTable<Round> (CreateFlags.None);
            _connection.CreateTable<RoundPlayer> (CreateFlags.None);
            _connection.CreateTable<RoundHole> (CreateFlags.None);
            _connection.CreateTable<InOrOutMatch> (CreateFlags.None);
            _connection.CreateTable<InOrOutMatchPlayer> (CreateFlags.None);
            _connection.CreateTable<GamePurchaseStatus> (CreateFlags.None);
			_connection.CreateTable<KVSettings> (CreateFlags.None);

            // Each game creates its own table on the shared connection; this throws if App.Games
            // is still null.
            foreach (var game in App.Games)
            {
                game.InitDabaseTable();
            }

        }

        public void DeleteDatabase()
        {
            _connection.DropTable<Course>();
            _connection.DropTable<CourseHole>();
            _connection.DropTable<Player>();
            _connection.DropTable<CourseTee>();
            _connection.DropTable<Round>();
            _connection.DropTable<RoundPlayer>();
            _connection.DropTable<RoundHole>();
            _connection.DropTable<InOrOutMatch>();
            _connection.DropTable<InOrOutMatchPlayer>();
            _connection.DropTable<GamePurchaseStatus>();
			_connection.DropTable<KVSettings>();
            foreach (var game in App.Games)
            {
                game.DeleteDatabaseTable();
            }

            // Recreates every table empty, so after this call all stored data is gone but the
            // schema is ready for use.
            CreateTables();
        }

        //=====Courses=====//
        public IEnumerable<Course> GetAllCourses()
        {
            return _connection.Table<Course>().Select(t => t).ToList();
        }

        public Course GetCourse(int id)
        {
            // Returns null when no course has this id.
            return _connection.Table<Course>().FirstOrDefault(t => t.ID == id);
        }

        public void DeleteCourse(int id)
        {
            
            // ToList reads all matching holes before any is deleted, so deleting does not run
            // against an open query.
            var holes = _connection.Table<CourseHole> ().Where (x => x.CourseID == id).ToList ();
            foreach (var h in holes) {
                _connection.Delete (h);
            }
            var tees = _connection.Table<CourseTee> ().Where (x => x.CourseID == id).ToList ();
            foreach (var t in tees) {
                _connection.Delete (t);
            }
            // Deletes by primary key after the holes and tees of the course are removed, so no
            // child rows keep pointing at a missing course.
            _connection.Delete<Course>(id);
        }

        //saves course, holes and tees to database
        public void SaveCourse(Course course, List<CourseHole> holes, List<CourseTee> tees)
        {
            
            //save course
            if (course.ID == 0)
            {
                // Insert writes the auto-increment key back into course.ID, which the hole and tee
                // loops below need, so the course must be saved first.
                _connection.Insert(course);
            }
            else
            {
                _connection.Update(course);
            }

            //save holes
            foreach(var h in holes){
                // Only new holes get CourseID set; existing holes keep the CourseID they already
                // store.
                if (h.ID == 0)
                {
                    h.CourseID = course.ID;
                    _connection.Insert(h);
                }
                else
                {
                    _connection.Update(h);
                }
            }

            //save tees
            foreach(var t in tees){
                if (t.ID == 0)
                {
                    t.CourseID = course.ID;
                    _connection.Insert(t);
                }
                else
                {
                    _connection.Update(t);
                }
            }
        }

        public CourseTee GetCourseTee(int id)
        {
            return _connection.Table<CourseTee>().FirstOrDefault(t => t.ID == id);
        }


        public List<CourseHole> GetCourseHolesForCourse(int id){
            // Sorted by HoleNumber so callers get holes in playing order.
            var query = _connection.Table<CourseHole> ().Where(x => x.CourseID == id).OrderBy(x => x.HoleNumber);
            return query.ToList ();
        }

        public List<CourseTee> GetCourseTeesForCourse(int id){
            // Sorted by ID, so tees come back in the order they were first inserted.
            var query = _connection.Table<CourseTee> ().Where (x => x.CourseID == id).OrderBy (x => x.ID);
            return query.ToList ();
        }

        //=====Players=====//
        public IEnumerable<Player> GetAllPlayers()
        {
            return _connection.Table<Player>().Select(t => t).ToList();
        }

        public Player GetPlayer(int id)
        {
            return _connection.Table<Player>().FirstOrDefault(t => t.ID == id);
        }

        public void DeletePlayer(int id)
        {
            _connection.Delete<Player>(id);
        }

        public int SavePlayer(Player player)
        {
            if (player.ID == 0)
            {
                _connection.Insert(player);
                // After Insert, player.ID holds the new key, so the caller gets the ID for both
                // new and existing players.
                return player.ID;
            }
            else
            {
                _connection.Update(player);
                return player.ID;
            }
        }

        //=====Rounds & RoundPlayers=====//
        public int SaveRound(Round round)
        {
            if (round.ID == 0)
            {
                _connection.Insert(round);
                return round.ID;
            }
            else
            {
                _connection.Update(round);
                return round.ID;
            }
        }

        public List<Round> GetAllRounds()
        {
            var query = _connection.Table<Round>().Select(t => t).OrderByDescending(x => x.Time);

            return query.ToList();
        }

        public void DeleteRound(int id)
        {
            var roundPlayers = _connection.Table<RoundPlayer>().Where(x => x.RoundID == id);
            foreach (var roundPlayer in roundPlayers)
            {
                _connection.Delete(roundPlayer);
            }

            //iterate through all games so all game savings are deleted
            foreach (var game in App.Games)
            {
                // Each game removes whatever it stored for this round in its own table.
                game.RemoveGameRecordForRound(id);
            }


            // First throws when no round has this id.
            var round = _connection.Table<Round>().Where(x => x.ID == id).First();
            _connection.Delete(round);


        }

        public int SaveRoundPlayer(RoundPlayer roundPlayer)
        {
            if (roundPlayer.ID == 0)
            {
                _connection.Insert(roundPlayer);
                return roundPlayer.ID;
            }
            else
            {
                _connection.Update(roundPlayer);
                return roundPlayer.ID;
            }
        }

        public List<RoundPlayer> GetAllRoundPlayers(){
            return _connection.Table<RoundPlayer>().Select(t => t).ToList();
        }

        public List<RoundPlayer> RoundPlayersForRound(int roundId)
        {
			// GetAllWithChildren loads every RoundPlayer with its related data, then filters to
			// this round in memory and sorts by Position.
			var query = _connection.GetAllWithChildren<RoundPlayer>().Where(x => x.RoundID == roundId).OrderBy(x => x.Position);
            return query.ToList();
        }


        //=====RoundHole=====//
        public int SaveRoundHole(RoundHole roundHole)
        {
            if (roundHole.ID == 0)
            {
                _connection.Insert(roundHole);
                return roundHole.ID;
            }
            else
            {
                _connection.Update(roundHole);
                return roundHole.ID;
            }
        }

        public List<RoundHole> GetAllRoundHoles(){
            return _connection.Table<RoundHole>().Select(t => t).ToList();
        }

        public List<RoundHole> RoundHolesForRound(int roundId)
        {
			// Sorted by HoleNumber so the scorecard rows follow the course order.
			var query = _connection.Table<RoundHole>().Where(x => x.RoundID == roundId).OrderBy(x => x.HoleNumber);
            return query.ToList();
        }


        //=====Get DB path=====//
        private string GetPath()
        {
            // The fixed name means every launch opens the same database file.
            var fileName = "BRANORIA_SQLite.App3";

			// The database lives in the app's personal folder on the device.
			var libraryPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

			var path = System.IO.Path.Combine(libraryPath, fileName);

            return path;
        }
    }
}
