/*
 * Keeps six lazily loaded in-memory lists of survey points for one calculation project, split by
 * planimetry and altimetry and by fixed, new and moveable (group) points, and moves points between
 * those lists. Each conversion method follows the same path. Subscribers of onPropertyChanged may
 * veto it, and pending edits are saved. The points' compatibility is checked, and SurveyLogic
 * changes the database. Then only the lists that are already loaded are patched; lists not loaded
 * yet read the new state from the database on first access. When SurveyLogic throws a
 * SurveyDataException, the catch block aligns the loaded lists with each point's current type and
 * rethrows. Loading runs directly or inside a cancellable progress dialog, guarded by one lock
 * that every instance shares.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;

using Autodesk.Map.IM.Modules.Survey.API.Util;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.API.Logic;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Forms;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer
{
    /// <summary>
    /// Abstrahierung der Koordinatenverwaltung (FPNR).
    /// </summary>
    public class CoordinateManageLayer
    {
        /// <summary>
        /// DB-Verbindung.
        /// </summary>
        private TBConnection connection;
        /// <summary>
        /// Aktueller Berechnungsfall.
        /// </summary>
        private SurveyCalculationProject surCalculationProject;
        /// <summary>
        /// Dokumentenverwaltung.
        /// </summary>
        private Documents documents;

        /// <summary>
        /// Liste der Lage-Festpunkte.
        /// </summary>
        private CoordinateManagerFieldPointCollection<SurveyFieldPoint> planimetryFixPoints;
        /// <summary>
        /// Liste der Lage-Neupunkte.
        /// </summary>
        private CoordinateManagerFieldPointCollection<SurveyFieldPoint> planimetryNewPoints;
        /// <summary>
        /// Liste der Lage-Ortspunkte.
        /// </summary>
        private CoordinateManagerFieldPointCollection<SurveyMoveableFixpointMeasure> planimetryMovePoints;
        /// <summary>
        /// Liste der Höhen-Festpunkte.
        /// </summary>
        private CoordinateManagerFieldPointCollection<SurveyFieldPoint> altimetryFixPoints;
        /// <summary>
        /// Liste der Höhen-Neupunkte.
        /// </summary>
        private CoordinateManagerFieldPointCollection<SurveyFieldPoint> altimetryNewPoints;
        /// <summary>
        /// Liste der Höhen-Ortspunkte.
        /// </summary>
        private CoordinateManagerFieldPointCollection<SurveyMoveableFixpointMeasure> altimetryMovePoints;
        /// <summary>
        /// Absolute Objekte zur Synchonisation nebenläufiger Threads bei einem Lazy Pattern.
        /// </summary>
        private static object loadLock = new object();

        /// <summary>
        /// Gibt an, ob das Laden der Punktlisten mit einer Statusanzeige erfolgen soll.
        /// </summary>
        private bool loadWithProgressBar;

        /// <summary>
        /// Ist die Neuberechnung notwendig? (Setzen einer Passpunktgruppe als Festpunkte)
        /// </summary>
        private bool moveablePointsModified;

        /// <summary>
        /// Eventhandler für das Speichern von geänderten Datenzeilen.
        /// </summary>
        public event OnPropertyChangedEventHandler onPropertyChanged;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="connection">DB-Verbindung.</param>
        /// <param name="surCalculationProject">Aktueller Berechnungsfall.</param>
        /// <param name="documents">Dokumentenverwaltung.</param>
        /// <param name="loadWithProgressBar">Gibt an, ob das Bearbeiten von FPNR Daten mit einem "Progress Form" ablaufen soll.</param> 
        public CoordinateManageLayer(TBConnection connection, SurveyCalculationProject surCalculationProject, Documents documents, bool loadWithProgressBar)
        {
            // Checked in this order, so a call with several null arguments reports
            // surCalculationProject first. All three references are used by later loads and
            // conversions without further null checks in this class.
            if (surCalculationProject == null)
            {
                throw new ArgumentNullException("surCalculationProject");
            }
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            if (documents == null)
            {
                throw new ArgumentNullException("documents");
            }

            // The constructor only stores references. Nothing is loaded here; every point list
            // stays null until a property getter first asks for it.
            this.connection = connection;
            this.surCalculationProject = surCalculationProject;
            this.documents = documents;
            this.loadWithProgressBar = loadWithProgressBar;
        }

        #region Field Point List
        /// <summary>
        /// Eigenschaft, um die Liste der Lage-Festpunkte zu erhalten
        /// </summary>
        public TypedListListBase<SurveyFieldPoint> PlanimetryFixPoints
        {
            // Double-checked locking. The unlocked null test keeps later reads cheap. The second
            // test inside the lock stops a thread that waited on loadLock from loading again after
            // another thread filled the list. Because loadLock is static, a load in any instance
            // blocks the first access to every list of every instance, and the lock stays held
            // while a progress dialog is shown. If the user cancels that dialog, LoadPoints resets
            // the field and this getter returns null; the next access tries again.
            get
            {
                // Ein "Lazy Pattern" wird verwurendet, um den Selectstatement zu erhalten
                if (planimetryFixPoints == null)
                {
                    lock (loadLock)
                    {
                        if (planimetryFixPoints == null)
                        {
                            this.LoadPoints(SurveyFieldPointsTypeList.PlanimetryFixpoint);
                        }
                    }
                }

                return this.planimetryFixPoints;
            }
        }

        /// <summary>
        /// Eigenschaft, um die Liste der Lage-Ortspunkte zu erhalten
        /// </summary>
        public TypedListListBase<SurveyMoveableFixpointMeasure> PlanimetryMovePoints
        {
            // Same lazy load as the planimetry fix list. Here the items are moveable point groups
            // built from the project's moveable-points session, not filtered from the project's
            // field points. Several conversion methods set this field back to null to force such a
            // rebuild.
            get
            {
                // Ein "Lazy Pattern" wird verwurendet, um den Selectstatement zu erhalten
                if (planimetryMovePoints == null)
                {
                    lock (loadLock)
                    {
                        if (planimetryMovePoints == null)
                        {
                            this.LoadPoints(SurveyFieldPointsTypeList.PlanimetryMovePoint);
                        }
                    }
                }

                return this.planimetryMovePoints;
            }
        }

        /// <summary>
        /// Eigenschaft, um die Liste der Lage-Neupunkte zu erhalten
        /// </summary>
        public TypedListListBase<SurveyFieldPoint> PlanimetryNewPoints
        {
            // SetPlaniNewToFixpoint and SetPlaniNewToMovepoint go through this getter rather than
            // the field. If the list is still null, they load it before removing the converted
            // points from it.
            get
            {
                // Ein "Lazy Pattern" wird verwurendet, um den Selectstatement zu erhalten
                if (planimetryNewPoints == null)
                {
                    lock (loadLock)
                    {
                        if (planimetryNewPoints == null)
                        {
                            this.LoadPoints(SurveyFieldPointsTypeList.PlanimetryNewPoint);
                        }
                    }
                }

                return this.planimetryNewPoints;
            }
        }

        /// <summary>
        /// Eigenschaft, um die Liste der Höhen-Festpunkte zu erhalten
        /// </summary>
        public TypedListListBase<SurveyFieldPoint> AltimetryFixPoints
        {
            // Altimetry counterpart of PlanimetryFixPoints. It filters the same project
            // FieldPoints collection, but with the FID set returned for the altimetry fix type.
            get
            {
                // Ein "Lazy Pattern" wird verwurendet, um den Selectstatement zu erhalten
                if (altimetryFixPoints == null)
                {
                    lock (loadLock)
                    {
                        if (altimetryFixPoints == null)
                        {
                            this.LoadPoints(SurveyFieldPointsTypeList.AltimetryFixpoint);
                        }
                    }
                }

                return this.altimetryFixPoints;
            }
        }

        /// <summary>
        /// Eigenschaft, um die Liste der Höhen-Ortspunkte zu erhalten
        /// </summary>
        public TypedListListBase<SurveyMoveableFixpointMeasure> AltimetryMovePoints
        {
            // SetAltiMoveToFixpoint and SetAltiMoveToNewpoint remove groups through this getter.
            // The list can therefore be loaded from the database only to have entries removed from
            // it.
            get
            {
                // Ein "Lazy Pattern" wird verwurendet, um den Selectstatement zu erhalten
                if (altimetryMovePoints == null)
                {
                    lock (loadLock)
                    {
                        if (altimetryMovePoints == null)
                        {
                            this.LoadPoints(SurveyFieldPointsTypeList.AltimetryMovePoint);
                        }
                    }
                }

                return this.altimetryMovePoints;
            }
        }

        /// <summary>
        /// Eigenschaft, um die Liste der Höhen-Neupunkte zu erhalten
        /// </summary>
        public TypedListListBase<SurveyFieldPoint> AltimetryNewPoints
        {
            // The catch blocks of the altimetry conversions add to this list only after checking
            // IsAltimetryNewPointsLoad, so adding never triggers a load. Removal in
            // SetAltiNewToFixpoint and SetAltiNewToMovepoint does go through this getter.
            get
            {
                // Ein "Lazy Pattern" wird verwurendet, um den Selectstatement zu erhalten
                if (altimetryNewPoints == null)
                {
                    lock (loadLock)
                    {
                        if (altimetryNewPoints == null)
                        {
                            this.LoadPoints(SurveyFieldPointsTypeList.AltimetryNewPoint);
                        }
                    }
                }

                return this.altimetryNewPoints;
            }
        }

        /// <summary>
        /// Gibt an, ob die Punktliste der Lage-Festpunkte schon geladen ist.
        /// </summary>
        internal bool IsPlanimetryFixPointsLoad
        {
            // Reads the field without loading it. The conversion methods use these flags to patch
            // only lists that already exist, because a list loaded later reads its content from
            // the database anyway.
            get { return this.planimetryFixPoints != null; }
        }

        /// <summary>
        /// Gibt an, ob die Punktliste der Lage-Ortspunkte schon geladen ist.
        /// </summary>
        internal bool IsPlanimetryMovePointsLoad
        {
            // Also decides whether the planimetry group list is discarded after points become
            // moveable. An unloaded list needs nothing done.
            get { return this.planimetryMovePoints != null; }
        }

        /// <summary>
        /// Gibt an, ob die Punktliste der Lage-Neupunkte schon geladen ist.
        /// </summary>
        internal bool IsPlanimetryNewPointsLoad
        {
            get { return this.planimetryNewPoints != null; }
        }

        /// <summary>
        /// Gibt an, ob die Punktliste der Höhen-Festpunkte schon geladen ist.
        /// </summary>
        internal bool IsAltimetryFixPointsLoad
        {
            get { return this.altimetryFixPoints != null; }
        }

        /// <summary>
        /// Gibt an, ob die Punktliste der Höhen-Ortspunkte schon geladen ist.
        /// </summary>
        internal bool IsAltimetryMovePointsLoad
        {
            // Checked before the altimetry group list is saved or discarded. A list that was never
            // loaded has no unsaved edits to lose.
            get { return this.altimetryMovePoints != null; }
        }

        /// <summary>
        /// Gibt an, ob die Punktliste der Höhen-Neupunkte schon geladen ist.
        /// </summary>
        internal bool IsAltimetryNewPointsLoad
        {
            get { return this.altimetryNewPoints != null; }
        }

        /// <summary>
        /// Gibt an, ob die Punktliste der Passpunktgruppen (Ortspunkt) geändert wurden.
        /// </summary>
        internal bool IsMoveablePointsModified
        {
            // Set to true by every conversion that involves moveable groups, both on success and
            // on a SurveyDataException. No code in this class sets it back to false, so it reports
            // whether any such change happened since this instance was created. Conversions
            // between fixed and new points leave it unchanged.
            get { return this.moveablePointsModified; }
        }
        #endregion


        #region Convertieren von Punkten und Punktgruppen
        /// <summary>
        /// Setzt einen Planimetrie Festpunkt zu einem Planimetrie Neupunkt um.
        /// </summary>
        /// <param name="fieldPoints">Liste von den zu konvertierten Punkten.</param>
        public void SetPlaniFixToNewpoint(IList<SurveyFieldPoint> fieldPoints)
        {
            //Überprüfung ob die Änderung gespeichert werden soll.
            if (!this.CheckModificationAndSave(fieldPoints))
            {
                // A subscriber cancelled for one of the points. Nothing is converted, although
                // points earlier in the list may already have been saved by
                // CheckModificationAndSave.
                return;
            }

            // An empty list passes the veto check with no event raised. It ends here with no
            // database call and no list change.
            if (fieldPoints.Count > 0)
            {
                // No compatibility check runs before this call, unlike the conversions into fixed
                // or moveable points. SurveyLogic gets PlanimetryFixpoint as the source type and
                // changes the database.
                try
                {
                    //Aktion durchführen
                    SurveyLogic.SetFieldPointAsNewPoints(true, fieldPoints, SurveyFieldPointsTypeList.PlanimetryFixpoint, this.surCalculationProject, this.connection);
                }
                catch (SurveyDataException exc)
                {
                    # region Einträge Korrigieren
                    // After a failure, the loaded lists are brought in line with each point's
                    // PlaniType as it stands after the partial operation, and the original
                    // exception is rethrown. Example: for points A and B, if A became NewPoint
                    // before the failure and B kept FixPoint, A leaves the fix list and joins a
                    // loaded new list, while B stays where it was.
                    if (this.IsPlanimetryFixPointsLoad)
                    {
                        foreach (SurveyFieldPoint item in fieldPoints)
                        {
                            if (item.PlaniType != PointCalcType.FixPoint)
                            {
                                this.PlanimetryFixPoints.Remove(item);
                            }
                        }
                    }

                    // Only points whose PlaniType is now NewPoint are added, so a point still
                    // typed FixPoint does not end up in both lists.
                    if (this.IsPlanimetryNewPointsLoad)
                    {
                        foreach (SurveyFieldPoint item in fieldPoints)
                        {
                            if (item.PlaniType == PointCalcType.NewPoint)
                            {
                                this.PlanimetryNewPoints.Add(item);
                            }
                        }
                    }
                    # endregion

                    // Original Exception Werfen
                    throw;
                }


                # region Einträge Löschen und Hinzufügen
                // On success, every given point leaves the fix list. CheckCollectionItemsPlaniFix
                // then also drops any other entry whose PlaniType is no longer FixPoint.
                if (this.IsPlanimetryFixPointsLoad)
                {
                    //Alte Einträge löschen
                    foreach (SurveyFieldPoint fieldPoint in fieldPoints)
                    {
                        this.PlanimetryFixPoints.Remove(fieldPoint);
                    }

                    //Überprüfung des Types
                    this.CheckCollectionItemsPlaniFix();
                }

                // The points are appended without checking their PlaniType. A new list that is not
                // loaded yet is left alone and gets the converted points from the database on its
                // first load.
                if (this.IsPlanimetryNewPointsLoad)
                {
                    //Neue Einträge hinzufügen
                    foreach (SurveyFieldPoint fieldPoint in fieldPoints)
                    {
                        this.PlanimetryNewPoints.Add(fieldPoint);
                    }
                }
                # endregion
            }
        }

        /// <summary>
        /// Setzt einen Planimetrie Festpunkt zu einem Planimetrie Ortspunkt um.
        /// </summary>
        /// <param name="fieldPoints">Liste von den zu konvertierten Punkten.</param>
        public void SetPlaniFixToMovepoint(IList<SurveyFieldPoint> fieldPoints)
        {
            //Überprüfung ob die Änderung gespeichert werden soll.
            if (!this.CheckModificationAndSave(fieldPoints))
            {
                return;
            }


            if (fieldPoints.Count > 0)
            {
                #region Punkte auf Passpunktfähigkeit überprüfen
                // Every point must be planimetry reference compatible. Incompatible points are
                // collected so the exception carries all of them at once. When it is thrown,
                // nothing has been written by SurveyLogic; only the veto step may have saved
                // edits.
                List<SurveyFieldPoint> unsetPoints = new List<SurveyFieldPoint>();

                foreach (SurveyFieldPoint item in fieldPoints)
                {
                    if (!item.IsPlaniReferenceCompatible)
                    {
                        unsetPoints.Add(item);
                    }
                }

                if (unsetPoints.Count > 0)
                {
                    throw new FieldPointNotMoveableCompatibleException(unsetPoints);
                }
                #endregion


                #region Detailierung abspeichern z. B. "RMS"
                // Pending edits of the loaded group list, such as RMS values, are saved before the
                // database call. The list is set to null afterwards on both success and failure,
                // which would otherwise drop those unsaved edits from this manager. The field is
                // read directly, so an unloaded list is not loaded just for this.
                if (this.IsPlanimetryMovePointsLoad)
                {
                    foreach (SurveyMoveableFixpointMeasure item in this.planimetryMovePoints)
                    {
                        if (item.Changed)
                        {
                            item.Save();
                        }
                    }
                }
                #endregion


                #region Datenbank aktuallisieren
                // Unlike the conversions into fixed or new points, SetFieldPointAsMoveablePoints
                // also receives the documents object.
                try
                {
                    //Aktion durchführen
                    SurveyLogic.SetFieldPointAsMoveablePoints(true, fieldPoints, SurveyFieldPointsTypeList.PlanimetryFixpoint, this.surCalculationProject, this.connection, this.documents);
                }
                catch (SurveyDataException exc)
                {
                    # region Einträge Korrigieren
                    // Points whose PlaniType already changed leave the fix list. The group list is
                    // not patched; it is set to null, so the next access rebuilds it from the
                    // database with whatever part of the conversion succeeded.
                    if (this.IsPlanimetryFixPointsLoad)
                    {
                        foreach (SurveyFieldPoint fieldPoint in fieldPoints)
                        {
                            if (fieldPoint.PlaniType != PointCalcType.FixPoint)
                            {
                                this.PlanimetryFixPoints.Remove(fieldPoint);
                            }
                        }
                    }
                    if (this.IsPlanimetryMovePointsLoad)
                    {
                        this.planimetryMovePoints = null;
                    }
                    # endregion

                    // Raised even on failure, because some of the points may already have become
                    // moveable groups.
                    this.moveablePointsModified = true;

                    throw;
                }
                #endregion


                #region Einträge Löschen
                // On success, the converted points leave the loaded fix list, and the list is
                // swept for any other entry that is no longer typed FixPoint.
                if (this.IsPlanimetryFixPointsLoad)
                {
                    //Alte Einträge löschen
                    foreach (SurveyFieldPoint fieldPoint in fieldPoints)
                    {
                        this.PlanimetryFixPoints.Remove(fieldPoint);
                    }

                    //Überprüfung des Types
                    this.CheckCollectionItemsPlaniFix();
                }
                if (this.IsPlanimetryMovePointsLoad)
                {
                    // The new groups are not built in this class. Discarding the list makes
                    // PlanimetryMovePoints reload them from the moveable-points session on its
                    // next access.
                    this.planimetryMovePoints = null;
                }
                #endregion


                # region Rahmen für einen rekursiven Aufruf herstellen
                this.moveablePointsModified = true; 
                # endregion
            }
        }

        /// <summary>
        /// Setzt eine Planimetrie Ortspunktgruppe zu einem Planimetrie Festpunkt um.
        /// </summary>
        /// <param name="moveablePoints">Liste von den zu konvertierten Ortspunktgruppen.</param>
        public void SetPlaniMoveToFixpoint(IList<SurveyMoveableFixpointMeasure> moveablePoints)
        {
            //Überprüfung ob die Änderung gespeichert werden soll.
            if (!this.CheckModificationAndSave(moveablePoints))
            {
                return;
            }


            if (moveablePoints.Count > 0)
            {
                #region Punktliste extrahieren
                // Each group is represented by its MainPoint. The database call and the fix list
                // work with these points, while the group list works with the group objects. The
                // capacity equals the group count, one main point per group, in the same order.
                List<SurveyFieldPoint> fieldPoints = new List<SurveyFieldPoint>(moveablePoints.Count);

                foreach (SurveyMoveableFixpointMeasure item in moveablePoints)
                {
                    fieldPoints.Add(item.MainPoint);
                }
                #endregion


                #region Passpunktgruppen-Fähigkeit überprüfen
                {
                    // Compatibility is checked on the main points. The exception thrown here is
                    // FieldPointNotFixCompatibleException, because the target is the fix list.
                    List<SurveyFieldPoint> unsetPoints = new List<SurveyFieldPoint>();
                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        if (!item.IsPlaniReferenceCompatible)
                        {
                            unsetPoints.Add(item);
                        }
                    }
                    if (unsetPoints.Count > 0)
                    {
                        throw new FieldPointNotFixCompatibleException(unsetPoints);
                    }
                }
                #endregion
                

                #region Daten-Bank aktuallisieren
                // The source type PlanimetryMovePoint tells SurveyLogic which list the points come
                // from.
                try
                {
                    //Aktion durchführen
                    SurveyLogic.SetFieldPointAsFixPoints(true, fieldPoints, SurveyFieldPointsTypeList.PlanimetryMovePoint, this.surCalculationProject, this.connection);
                }
                catch (SurveyDataException exc)
                {
                    # region Einträge Korrigieren
                    // The move list may be loaded here with the partly changed state. The fix list is
                    // only updated when it is already loaded.
                    foreach (SurveyMoveableFixpointMeasure item in moveablePoints)
                    {
                        // A group whose main point is no longer typed MovePoint was converted
                        // before the failure and is removed. Groups still typed MovePoint stay in
                        // the list.
                        if (item.MainPoint.PlaniType != PointCalcType.MovePoint)
                        {
                            this.PlanimetryMovePoints.Remove(item);
                        }
                    }


                    // A main point goes into the fix list only if its PlaniType is now FixPoint
                    // and the fix list is loaded, so points that were not converted stay out.
                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        if (item.PlaniType == PointCalcType.FixPoint && this.IsPlanimetryFixPointsLoad)
                        {
                            this.PlanimetryFixPoints.Add(item);
                        }
                    }
                    # endregion

                    this.moveablePointsModified = true;

                    // Original Exception Werfen
                    throw;
                }
                #endregion


                #region Einträge Löschen
                // Removal goes through the getter. An unloaded group list is therefore loaded
                // first, after the database change, and then the given groups are removed from it.
                foreach (SurveyMoveableFixpointMeasure item in moveablePoints)
                {
                    this.PlanimetryMovePoints.Remove(item);
                }

                // The load check is evaluated for each point, but its result does not change
                // during the loop. The main points are appended without re-checking PlaniType.
                foreach (SurveyFieldPoint item in fieldPoints)
                {
                    if (this.IsPlanimetryFixPointsLoad)
                    {
                        this.PlanimetryFixPoints.Add(item);
                    }
                }
                #endregion


                this.moveablePointsModified = true;  // Rahmen für einen rekursiven Aufruf herstellen
            }
        }

        /// <summary>
        /// Setzt eine Planimetrie Ortspunktgruppe zu einem Planimetrie Neupunkt um.
        /// </summary>
        /// <param name="moveablePoints">Liste von den zu konvertierten Ortspunktgruppen.</param>
        public void SetPlaniMoveToNewpoint(IList<SurveyMoveableFixpointMeasure> moveablePoints)
        {
            //Überprüfung ob die Änderung gespeichert werden soll.
            if (!this.CheckModificationAndSave(moveablePoints))
            {
                return;
            }


            // Anwenden 
            if (moveablePoints.Count > 0)
            {
                #region Punktliste extrahieren
                // Same extraction of main points as in SetPlaniMoveToFixpoint. No compatibility
                // check runs in this direction.
                List<SurveyFieldPoint> fieldPoints = new List<SurveyFieldPoint>(moveablePoints.Count);
                foreach (SurveyMoveableFixpointMeasure item in moveablePoints)
                {
                    fieldPoints.Add(item.MainPoint);
                }
                #endregion


                #region DB-Tabelle aktuallisieren
                // The target is the new list, so SetFieldPointAsNewPoints is called with the
                // source type PlanimetryMovePoint.
                try
                {
                    //Aktion durchführen
                    SurveyLogic.SetFieldPointAsNewPoints(true, fieldPoints, SurveyFieldPointsTypeList.PlanimetryMovePoint, this.surCalculationProject, this.connection);
                }
                catch (SurveyDataException exc)
                {
                    # region Einträge Korrigieren
                    //Daten in der Collection ändern
                    foreach (SurveyMoveableFixpointMeasure item in moveablePoints)
                    {
                        // The rollback mirrors SetPlaniMoveToFixpoint. Groups whose main point
                        // changed type are removed, and main points now typed NewPoint join the
                        // new list if it is loaded.
                        if (item.MainPoint.PlaniType != PointCalcType.MovePoint)
                        {
                            this.PlanimetryMovePoints.Remove(item);
                        }
                    }

                    //Daten in der Collection ändern
                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        if (item.PlaniType == PointCalcType.NewPoint && this.IsPlanimetryNewPointsLoad)
                        {
                            this.PlanimetryNewPoints.Add(item);
                        }
                    }
                    # endregion

                    this.moveablePointsModified = true;

                    // Original Exception Werfen
                    throw;
                }
                #endregion


                #region Einträge Löschen
                //Daten in der Collection ändern
                foreach (SurveyMoveableFixpointMeasure item in moveablePoints)
                {
                    // After a successful call, every given group leaves the group list.
                    this.PlanimetryMovePoints.Remove(item);
                }

                //Daten in der Collection ändern
                foreach (SurveyFieldPoint item in fieldPoints)
                {
                    // A new list that is not loaded yet is left alone. Its first load already
                    // includes these points from the database.
                    if (this.IsPlanimetryNewPointsLoad)
                    {
                        this.PlanimetryNewPoints.Add(item);
                    }
                } 
                #endregion

                // Set after the lists are patched, so IsMoveablePointsModified reports this change
                // to the caller.
                this.moveablePointsModified = true;
            }
        }


        /// <summary>
        /// Setzt einen Planimetrie Neupunkt zu einem Planimetrie Festpunkt um.
        /// </summary>
        /// <param name="fieldPoints">Liste von den zu konvertierten Punkten.</param>
        public void SetPlaniNewToFixpoint(IList<SurveyFieldPoint> fieldPoints)
        {
            //Überprüfung ob die Änderung gespeichert werden soll.
            if (!this.CheckModificationAndSave(fieldPoints))
            {
                return;
            }


            if (fieldPoints.Count > 0)
            {
                #region Punkte auf Festpunkt Fähigkeit überprüfen
                {
                    // A new point may only become a fixed point if it is planimetry reference
                    // compatible. The check runs before any database call and throws with all
                    // offending points.
                    List<SurveyFieldPoint> unsetPoints = new List<SurveyFieldPoint>();
                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        if (!item.IsPlaniReferenceCompatible)
                        {
                            unsetPoints.Add(item);
                        }
                    }
                    if (unsetPoints.Count > 0)
                    {
                        throw new FieldPointNotFixCompatibleException(unsetPoints);
                    }
                }
                #endregion


                #region Daten-Bank aktuallisieren
                // SetFieldPointAsFixPoints gets the source type PlanimetryNewPoint, matching the
                // list the points are taken from.
                try
                {
                    //Aktion durchführen
                    SurveyLogic.SetFieldPointAsFixPoints(true, fieldPoints, SurveyFieldPointsTypeList.PlanimetryNewPoint, this.surCalculationProject, this.connection);
                }
                catch (SurveyDataException exc)
                {
                    # region Einträge Korrigieren
                    // This catch block reaches the new list through its getter without a load
                    // check, so a still unloaded new list is loaded while the failure is handled.
                    // Per point, it leaves the new list if its type moved away from NewPoint. It
                    // joins a loaded fix list if its type is now FixPoint.
                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        if (item.PlaniType != PointCalcType.NewPoint)
                        {
                            this.PlanimetryNewPoints.Remove(item);
                        }

                        if (item.PlaniType == PointCalcType.FixPoint && this.IsPlanimetryFixPointsLoad)
                        {
                            //Wenn eine Operation Erfolgeich war, diese Roll Back machen.
                            this.PlanimetryFixPoints.Add(item);
                        }
                    }
                    # endregion

                    // Original Exception Werfen
                    throw;
                }
                #endregion


                #region Einträge Löschen und Hinzufügen
                //Daten in der Collection ändern
                foreach (SurveyFieldPoint item in fieldPoints)
                {
                    // The new list is used through its property and may be loaded here first. The
                    // fix list is only updated when it is already loaded.
                    this.PlanimetryNewPoints.Remove(item);

                    if (this.IsPlanimetryFixPointsLoad)
                    {
                        this.PlanimetryFixPoints.Add(item);
                    }
                }
                #endregion

                // Removes any remaining entry of the new list now typed FixPoint or MovePoint.
                // moveablePointsModified is not touched, since no moveable groups are involved.
                this.CheckCollectionItemsPlaniNew();
            }
        }

        /// <summary>
        /// Setzt einen Planimetrie Neupunkt zu einem Planimetrie Ortspunkt um.
        /// </summary>
        /// <param name="fieldPoints">Liste von den zu konvertierten Punkten.</param>
        public void SetPlaniNewToMovepoint(IList<SurveyFieldPoint> fieldPoints)
        {
            //Überprüfung ob die Änderung gespeichert werden soll.
            if (!this.CheckModificationAndSave(fieldPoints))
            {
                return;
            }


            if (fieldPoints.Count > 0)
            {
                #region Ortspunktfähigkeit überprüfen
                {
                    // Moveable groups need planimetry reference compatible points. Otherwise
                    // FieldPointNotMoveableCompatibleException is thrown with all offending points
                    // before anything is written.
                    List<SurveyFieldPoint> unsetPoints = new List<SurveyFieldPoint>();

                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        if (!item.IsPlaniReferenceCompatible)
                        {
                            unsetPoints.Add(item);
                        }
                    }

                    if (unsetPoints.Count > 0)
                    {
                        throw new FieldPointNotMoveableCompatibleException(unsetPoints);
                    }
                }
                #endregion


                #region Detailierung abspeichern z. B. "RMS"
                // The group list is discarded after the call, as in SetPlaniFixToMovepoint, so its
                // changed groups are saved now while they are still held here.
                if (this.IsPlanimetryMovePointsLoad)
                {
                    foreach (SurveyMoveableFixpointMeasure item in this.planimetryMovePoints)
                    {
                        if (item.Changed)
                        {
                            item.Save();
                        }
                    }
                }
                #endregion


                #region Zuweisen von MovePoints
                try
                {
                    //Aktion durchführen
                    SurveyLogic.SetFieldPointAsMoveablePoints(true, fieldPoints, SurveyFieldPointsTypeList.PlanimetryNewPoint, this.surCalculationProject, this.connection, this.documents);
                }
                catch (SurveyDataException exc)
                {
                    # region Einträge Korrigieren
                    // Points that left NewPoint are removed from the new list through its getter.
                    // The group list is dropped so that it is rebuilt with whatever groups the
                    // partial operation created.
                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        if (item.PlaniType != PointCalcType.NewPoint)
                        {
                            this.PlanimetryNewPoints.Remove(item);
                        }
                    }

                    if (this.IsPlanimetryMovePointsLoad)
                    {
                        this.planimetryMovePoints = null;
                    }
                    # endregion

                    this.moveablePointsModified = true;

                    // Original Exception Werfen
                    throw;
                }
                #endregion


                #region Collection Einträge Löschen
                // The new list loses all given points. The type sweep then removes other entries
                // that now count as fixed or moveable. Finally the group list is dropped for a
                // rebuild.
                foreach (SurveyFieldPoint fieldPoint in fieldPoints)
                {
                    this.PlanimetryNewPoints.Remove(fieldPoint);
                }
                this.CheckCollectionItemsPlaniNew();
                if (this.IsPlanimetryMovePointsLoad)
                {
                    this.planimetryMovePoints = null;
                }
                #endregion


                this.moveablePointsModified = true;  // Rahmen für einen rekursiven Aufruf herstellen
            }
        }


        /// <summary>
        /// Setzt einen Höhen Festpunkt zu einem Höhen Neupunkt um.
        /// </summary>
        /// <param name="fieldPoints">Liste von den zu konvertierten Punkten.</param>
        public void SetAltiFixToNewpoint(IList<SurveyFieldPoint> fieldPoints)
        {
            //Überprüfung ob die Änderung gespeichert werden soll.
            if (!this.CheckModificationAndSave(fieldPoints))
            {
                return;
            }


            // Altimetry mirror of SetPlaniFixToNewpoint, with the same steps keyed on AltiType and
            // the altimetry lists. No compatibility check is needed to become a new point.
            if (fieldPoints.Count > 0)
            {
                try
                {
                    //Aktion durchführen
                    SurveyLogic.SetFieldPointAsNewPoints(true, fieldPoints, SurveyFieldPointsTypeList.AltimetryFixpoint, this.surCalculationProject, this.connection);
                }
                catch (SurveyDataException exc)
                {
                    # region Einträge Korrigieren
                    // The rollback uses AltiType. If A was converted before the failure and B was
                    // not, A leaves a loaded fix list and joins a loaded new list, and B stays in
                    // the fix list.
                    if (this.IsAltimetryFixPointsLoad)
                    {
                        foreach (SurveyFieldPoint item in fieldPoints)
                        {
                            if (item.AltiType != PointCalcType.FixPoint)
                            {
                                this.AltimetryFixPoints.Remove(item);
                            }
                        }
                    }

                    if (this.IsAltimetryNewPointsLoad)
                    {
                        foreach (SurveyFieldPoint item in fieldPoints)
                        {
                            if (item.AltiType == PointCalcType.NewPoint)
                            {
                                this.AltimetryNewPoints.Add(item);
                            }
                        }
                    }
                    # endregion

                    // Original Exception Werfen
                    throw;
                }


                # region Einträge Löschen und Hinzufügen
                // On success, the given points are removed from the altimetry fix list and the
                // list is swept by AltiType. The points are then appended to the altimetry new
                // list if it is loaded.
                if (this.IsAltimetryFixPointsLoad)
                {
                    //Alte Einträge löschen
                    foreach (SurveyFieldPoint fieldPoint in fieldPoints)
                    {
                        this.AltimetryFixPoints.Remove(fieldPoint);
                    }

                    //Überprüfung des Types
                    this.CheckCollectionItemsAltiFix();
                }

                if (this.IsAltimetryNewPointsLoad)
                {
                    //Neue Einträge hinzufügen
                    foreach (SurveyFieldPoint fieldPoint in fieldPoints)
                    {
                        this.AltimetryNewPoints.Add(fieldPoint);
                    }
                }
                # endregion
            }
        }

        /// <summary>
        /// Setzt einen Höhen Festpunkt zu einem Höhen Ortspunkt um.
        /// </summary>
        /// <param name="fieldPoints">Liste von den zu konvertierten Punkten.</param>
        public void SetAltiFixToMovepoint(IList<SurveyFieldPoint> fieldPoints)
        {
            //Überprüfung ob die Änderung gespeichert werden soll.
            if (!this.CheckModificationAndSave(fieldPoints))
            {
                return;
            }


            if (fieldPoints.Count > 0)
            {
                #region Punkte auf Passpunktfähigkeit überprüfen
                {
                    // Altimetry groups are checked with IsAltiReferenceCompatible, which is
                    // separate from the planimetry flag used in the planimetry methods.
                    List<SurveyFieldPoint> unsetPoints = new List<SurveyFieldPoint>();

                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        if (!item.IsAltiReferenceCompatible)
                        {
                            unsetPoints.Add(item);
                        }
                    }

                    if (unsetPoints.Count > 0)
                    {
                        throw new FieldPointNotMoveableCompatibleException(unsetPoints);
                    }
                }
                #endregion
                

                #region Detailierung abspeichern z. B. "RMS"
                // Saves the changed altimetry groups, such as RMS values, before the altimetry
                // group list is discarded below.
                if (this.IsAltimetryMovePointsLoad)
                {
                    foreach (SurveyMoveableFixpointMeasure item in this.altimetryMovePoints)
                    {
                        if (item.Changed)
                        {
                            item.Save();
                        }
                    }
                }
                #endregion


                #region Datenbank aktuallisieren
                try
                {
                    //Aktion durchführen
                    SurveyLogic.SetFieldPointAsMoveablePoints(true, fieldPoints, SurveyFieldPointsTypeList.AltimetryFixpoint, this.surCalculationProject, this.connection, this.documents);
                }
                catch (SurveyDataException)
                {
                    # region Einträge Korrigieren
                    // On failure, points no longer typed FixPoint by AltiType leave the fix list,
                    // and the altimetry group list is set to null. moveablePointsModified is
                    // raised before the exception is rethrown.
                    if (this.IsAltimetryFixPointsLoad)
                    {
                        foreach (SurveyFieldPoint item in fieldPoints)
                        {
                            if (item.AltiType != PointCalcType.FixPoint)
                            {
                                this.AltimetryFixPoints.Remove(item);
                            }
                        }
                    }
                    if (this.IsAltimetryMovePointsLoad)
                    {
                        this.altimetryMovePoints = null;
                    }
                    # endregion

                    this.moveablePointsModified = true;

                    throw;
                }
                #endregion


                #region Einträge Löschen
                if (this.IsAltimetryFixPointsLoad)
                {
                    //Alte Einträge löschen
                    foreach (SurveyFieldPoint fieldPoint in fieldPoints)
                    {
                        this.AltimetryFixPoints.Remove(fieldPoint);
                    }

                    //Überprüfung des Types
                    this.CheckCollectionItemsAltiFix();
                }
                if (this.IsAltimetryMovePointsLoad)
                {
                    // Discarding the list makes AltimetryMovePoints rebuild it from the
                    // moveable-points session, including the new groups.
                    this.altimetryMovePoints = null;
                }
                #endregion


                # region Rahmen für einen rekursiven Aufruf herstellen
                this.moveablePointsModified = true; 
                # endregion
            }
        }

        /// <summary>
        /// Setzt eine Höhen Ortspunktgruppe zu einem Höhen Festpunkt um.
        /// </summary>
        /// <param name="moveablePoints">Liste von den zu konvertierten Ortspunktgruppen.</param>
        public void SetAltiMoveToFixpoint(IList<SurveyMoveableFixpointMeasure> moveablePoints)
        {
            //Überprüfung ob die Änderung gespeichert werden soll.
            if (!this.CheckModificationAndSave(moveablePoints))
            {
                return;
            }


            if (moveablePoints.Count > 0)
            {
                #region Punktliste extrahieren
                // Main points of the altimetry groups, one per group, in the same order as the
                // groups.
                List<SurveyFieldPoint> fieldPoints = new List<SurveyFieldPoint>(moveablePoints.Count);
                foreach (SurveyMoveableFixpointMeasure item in moveablePoints)
                {
                    fieldPoints.Add(item.MainPoint);
                }
                #endregion


                #region Passpunktgruppen-Fähigkeit überprüfen
                {
                    List<SurveyFieldPoint> unsetPoints = new List<SurveyFieldPoint>();
                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        if (!item.IsAltiReferenceCompatible)
                        {
                            unsetPoints.Add(item);
                        }
                    }
                    if (unsetPoints.Count > 0)
                    {
                        // Thrown before the database call, so the group list and the fix list are
                        // still unchanged.
                        throw new FieldPointNotFixCompatibleException(unsetPoints);
                    }
                }
                #endregion
                

                #region Datenbank aktuallisieren
                try
                {
                    //Aktion durchführen
                    SurveyLogic.SetFieldPointAsFixPoints(true, fieldPoints, SurveyFieldPointsTypeList.AltimetryMovePoint, this.surCalculationProject, this.connection);
                }
                catch (SurveyDataException)
                {
                    # region Einträge Korrigieren
                    // Groups whose main point is no longer typed MovePoint by AltiType are removed
                    // through the getter, which may load the list here.
                    foreach (SurveyMoveableFixpointMeasure item in moveablePoints)
                    {
                        if (item.MainPoint.AltiType != PointCalcType.MovePoint)
                        {
                            this.AltimetryMovePoints.Remove(item);
                        }
                    }


                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        // A main point is added only if it now counts as fixed by AltiType and the
                        // altimetry fix list is already loaded.
                        if (item.AltiType == PointCalcType.FixPoint && this.IsAltimetryFixPointsLoad)
                        {
                            this.AltimetryFixPoints.Add(item);
                        }
                    }
                    # endregion


                    this.moveablePointsModified = true;

                    throw;
                }
                #endregion


                #region Einträge Löschen
                foreach (SurveyMoveableFixpointMeasure item in moveablePoints)
                {
                    // All given groups leave the altimetry group list. Their main points are then
                    // appended to a loaded fix list without a type check.
                    this.AltimetryMovePoints.Remove(item);
                }

                foreach (SurveyFieldPoint item in fieldPoints)
                {
                    if (this.IsAltimetryFixPointsLoad)
                    {
                        this.AltimetryFixPoints.Add(item);
                    }
                }
                #endregion


                this.moveablePointsModified = true;  // Rahmen für einen rekursiven Aufruf herstellen
            }
        }

        /// <summary>
        /// Setzt einen Höhen Ortspunktgruppe zu einem Höhen Neupunkt um.
        /// </summary>
        /// <param name="moveablePoints">Liste von den zu konvertierten Ortspunktgruppen.</param>
        public void SetAltiMoveToNewpoint(IList<SurveyMoveableFixpointMeasure> moveablePoints)
        {
            //Überprüfung ob die Änderung gespeichert werden soll.
            if (!this.CheckModificationAndSave(moveablePoints))
            {
                return;
            }


            if (moveablePoints.Count > 0)
            {
                #region Punktliste extrahieren
                List<SurveyFieldPoint> fieldPoints = new List<SurveyFieldPoint>(moveablePoints.Count);

                foreach (SurveyMoveableFixpointMeasure item in moveablePoints)
                {
                    fieldPoints.Add(item.MainPoint);
                }
                #endregion


                #region Datenbank atuallisieren
                try
                {
                    //Aktion durchführen
                    SurveyLogic.SetFieldPointAsNewPoints(true, fieldPoints, SurveyFieldPointsTypeList.AltimetryMovePoint, this.surCalculationProject, this.connection);
                }
                catch (SurveyDataException)
                {
                    # region Einträge Korrigieren
                    // Same rollback as in SetAltiMoveToFixpoint. Here main points now typed
                    // NewPoint by AltiType go into the altimetry new list, and only if it is
                    // loaded.
                    foreach (SurveyMoveableFixpointMeasure item in moveablePoints)
                    {
                        if (item.MainPoint.AltiType != PointCalcType.MovePoint)
                        {
                            this.AltimetryMovePoints.Remove(item);
                        }
                    }


                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        if (item.AltiType == PointCalcType.NewPoint && this.IsAltimetryNewPointsLoad)
                        {
                            this.AltimetryNewPoints.Add(item);
                        }
                    }
                    # endregion


                    this.moveablePointsModified = true;

                    throw;
                }
                #endregion


                #region Einträge Löschen
                foreach (SurveyMoveableFixpointMeasure item in moveablePoints)
                {
                    // After success, every given group leaves the altimetry group list, and the
                    // main points join a loaded altimetry new list.
                    this.AltimetryMovePoints.Remove(item);
                }

                foreach (SurveyFieldPoint item in fieldPoints)
                {
                    if (this.IsAltimetryNewPointsLoad)
                    {
                        this.AltimetryNewPoints.Add(item);
                    }
                }
                #endregion


                this.moveablePointsModified = true;  // Rahmen für einen rekursiven Aufruf herstellen
            }
        }


        /// <summary>
        /// Setzt einen Höhen Neupunkt zu einem Höhen Festpunkt um.
        /// </summary>
        /// <param name="fieldPoints">Liste von den zu konvertierten Punkten.</param>
        public void SetAltiNewToFixpoint(IList<SurveyFieldPoint> fieldPoints)
        {
            //Überprüfung ob die Änderung gespeichert werden soll.
            if (!this.CheckModificationAndSave(fieldPoints))
            {
                return;
            }


            if (fieldPoints.Count > 0)
            {
                #region Punkte auf Festpunkt-Fähigkeit überprüfen
                {
                    List<SurveyFieldPoint> unsetPoints = new List<SurveyFieldPoint>();
                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        // An altimetry fixed point must be IsAltiReferenceCompatible; every
                        // failing point is gathered into one exception.
                        if (!item.IsAltiReferenceCompatible)
                        {
                            unsetPoints.Add(item);
                        }
                    }
                    if (unsetPoints.Count > 0)
                    {
                        throw new FieldPointNotFixCompatibleException(unsetPoints);
                    }
                }
                #endregion


                #region Datenbank aktuallisieren
                try
                {
                    //Aktion durchführen
                    SurveyLogic.SetFieldPointAsFixPoints(true, fieldPoints, SurveyFieldPointsTypeList.AltimetryNewPoint, this.surCalculationProject, this.connection);
                }
                catch (SurveyDataException)
                {
                    # region Einträge Korrigieren
                    // Both corrections run in one pass per point. A point leaves the new list when
                    // its AltiType is no longer NewPoint. It joins a loaded fix list when its
                    // AltiType is now FixPoint. A point that changed to MovePoint only leaves the
                    // new list.
                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        if (item.AltiType != PointCalcType.NewPoint)
                        {
                            this.AltimetryNewPoints.Remove(item);
                        }

                        if (item.AltiType == PointCalcType.FixPoint && this.IsAltimetryFixPointsLoad)
                        {
                            //Wenn eine Operation Erfolgeich war, diese Roll Back machen.
                            this.AltimetryFixPoints.Add(item);
                        }
                    }
                    # endregion
                    
                    // No moveablePointsModified here. The flag is only raised by conversions that
                    // involve moveable groups.
                    throw;
                }
                #endregion


                #region Einträge Löschen und Hinzufügen
                //Daten in der Collection ändern
                foreach (SurveyFieldPoint item in fieldPoints)
                {
                    //Collection bearbeiten
                    this.AltimetryNewPoints.Remove(item);

                    if (this.IsAltimetryFixPointsLoad)
                    {
                        this.AltimetryFixPoints.Add(item);
                    }
                }
                #endregion

                // Sweeps the altimetry new list for entries now typed FixPoint or MovePoint by
                // AltiType.
                this.CheckCollectionItemsAltiNew();
            }
        }

        /// <summary>
        /// Setzt einen Höhen Neupunkt zu einem Höhen Ortspunkt um.
        /// </summary>
        /// <param name="fieldPoints">Liste von den zu konvertierten Punkten.</param>
        public void SetAltiNewToMovepoint(IList<SurveyFieldPoint> fieldPoints)
        {
            //Überprüfung ob die Änderung gespeichert werden soll.
            if (!this.CheckModificationAndSave(fieldPoints))
            {
                return;
            }


            if (fieldPoints.Count > 0)
            {
                #region Punkte auf Ortspunkt-Fähigkeit überprüfen
                {
                    List<SurveyFieldPoint> unsetPoints = new List<SurveyFieldPoint>();

                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        // Becoming part of an altimetry group requires IsAltiReferenceCompatible
                        // on every point.
                        if (!item.IsAltiReferenceCompatible)
                        {
                            unsetPoints.Add(item);
                        }
                    }

                    if (unsetPoints.Count > 0)
                    {
                        throw new FieldPointNotMoveableCompatibleException(unsetPoints);
                    }
                }
                #endregion


                #region Auswerte-Detailierung abspeichern z. B. "RMS - Erhöhung"
                if (this.IsAltimetryMovePointsLoad)
                {
                    foreach (SurveyMoveableFixpointMeasure item in this.altimetryMovePoints)
                    {
                        if (item.Changed)
                        {
                            item.Save();
                        }
                    }
                }
                #endregion


                #region Datenbank aktuallisieren
                try
                {
                    //Aktion durchführen
                    SurveyLogic.SetFieldPointAsMoveablePoints(true, fieldPoints, SurveyFieldPointsTypeList.AltimetryNewPoint, this.surCalculationProject, this.connection, this.documents);
                }
                catch (SurveyDataException)
                {
                    # region Einträge Korrigieren
                    // Points that left NewPoint by AltiType are removed through the getter, and
                    // the altimetry group list is dropped for a rebuild.
                    foreach (SurveyFieldPoint item in fieldPoints)
                    {
                        if (item.AltiType != PointCalcType.NewPoint)
                        {
                            this.AltimetryNewPoints.Remove(item);
                        }
                    }

                    if (this.IsAltimetryMovePointsLoad)
                    {
                        this.altimetryMovePoints = null;
                    }
                    # endregion

                    this.moveablePointsModified = true;

                    throw;
                }
                #endregion


                #region Einträge Löschen
                // The new list loses all given points, the sweep removes any entry now fixed or
                // moveable, and the group list is dropped so it reloads with the new groups.
                foreach (SurveyFieldPoint item in fieldPoints)
                {
                    this.AltimetryNewPoints.Remove(item);
                }
                this.CheckCollectionItemsAltiNew();

                if (this.IsAltimetryMovePointsLoad)
                {
                    this.altimetryMovePoints = null;
                }
                #endregion


                this.moveablePointsModified = true;  // Rahmen für einen rekursiven Aufruf herstellen
            }
        }
        #endregion


        #region Speichernmethode
        /// <summary>
        /// Speichert alle Änderungen von einer Tabelle.
        /// </summary>
        /// <param name="fieldPointType">Gibt den FieldPointType an, um die höhere und / oder niedere Lage zu unterscheiden.</param>
        public void Save(SurveyFieldPointsTypeList fieldPointType)
        {
            // Only the list of the given type is saved, and only if it is loaded. Each changed
            // item saves itself; unchanged items are skipped. Saving neither reloads nor discards
            // a list.
            switch (fieldPointType)
            {
                case SurveyFieldPointsTypeList.AltimetryFixpoint:
                    // The field is read rather than the getter, so saving an unloaded list loads
                    // nothing and does nothing.
                    if (this.altimetryFixPoints != null)
                    {
                        foreach (SurveyFieldPoint item in this.altimetryFixPoints)
                        {
                            if (item.Changed)
                            {
                                item.Save();
                            }
                        }
                    }
                    break;
                case SurveyFieldPointsTypeList.AltimetryMovePoint:
                    if (this.altimetryMovePoints != null)
                    {
                        foreach (SurveyMoveableFixpointMeasure item in this.altimetryMovePoints)
                        {
                            if (item.Changed)
                            {
                                item.Save();
                            }
                        }
                    }
                    break;
                case SurveyFieldPointsTypeList.AltimetryNewPoint:
                    if (this.altimetryNewPoints != null)
                    {
                        foreach (SurveyFieldPoint item in this.altimetryNewPoints)
                        {
                            if (item.Changed)
                            {
                                item.Save();
                            }
                        }
                    }
                    break;
                case SurveyFieldPointsTypeList.PlanimetryFixpoint:
                    if (this.planimetryFixPoints != null)
                    {
                        foreach (SurveyFieldPoint item in this.planimetryFixPoints)
                        {
                            if (item.Changed)
                            {
                                item.Save();
                            }
                        }
                    }
                    break;
                case SurveyFieldPointsTypeList.PlanimetryMovePoint:
                    if (this.planimetryMovePoints != null)
                    {
                        foreach (SurveyMoveableFixpointMeasure item in this.planimetryMovePoints)
                        {
                            if (item.Changed)
                            {
                                item.Save();
                            }
                        }
                    }
                    break;
                case SurveyFieldPointsTypeList.PlanimetryNewPoint:
                    if (this.planimetryNewPoints != null)
                    {
                        foreach (SurveyFieldPoint item in this.planimetryNewPoints)
                        {
                            if (item.Changed)
                            {
                                item.Save();
                            }
                        }
                    }
                    break;
                default:
                    // Any value outside the six list types throws, even though nothing would be
                    // saved for it.
                    throw new NotSupportedException();
            }
        }
        #endregion


        #region Hilfsmethoden
        /// <summary>
        /// Verwirft die geladenen Punktlisten der jeweils anderen Lage. Wird verwendet nach dem Löschen von mehreren Einträgen.
        /// </summary>
        /// <param name="fieldPointType">Gibt den FieldPointType an, um die höhere und / oder niedere Lage zu unterscheiden.</param>
        public void ModifyingData(SurveyFieldPointsTypeList fieldPointType)
        {
            // Any altimetry type drops all three planimetry lists, and any planimetry type drops
            // all three altimetry lists. The lists of the given dimension are kept. Dropped lists
            // reload on their next getter call. Example: ModifyingData(PlanimetryNewPoint) sets
            // altimetryFixPoints, altimetryMovePoints and altimetryNewPoints to null, while all
            // planimetry lists stay as they are.
            switch (fieldPointType)
            {
                case SurveyFieldPointsTypeList.AltimetryFixpoint:
                case SurveyFieldPointsTypeList.AltimetryMovePoint:
                case SurveyFieldPointsTypeList.AltimetryNewPoint:
                    // Lage-Daten verwerfen
                    if (this.IsPlanimetryFixPointsLoad)
                    {
                        this.planimetryFixPoints = null;
                    }
                    if (this.IsPlanimetryMovePointsLoad)
                    {
                        this.planimetryMovePoints = null;
                    }
                    if (this.IsPlanimetryNewPointsLoad)
                    {
                        this.planimetryNewPoints = null;
                    }
                    break;
                case SurveyFieldPointsTypeList.PlanimetryFixpoint:
                case SurveyFieldPointsTypeList.PlanimetryMovePoint:
                case SurveyFieldPointsTypeList.PlanimetryNewPoint:
                    // Höhen-Daten verwerfen
                    if (this.IsAltimetryFixPointsLoad)
                    {
                        this.altimetryFixPoints = null;
                    }
                    if (this.IsAltimetryMovePointsLoad)
                    {
                        this.altimetryMovePoints = null;
                    }
                    if (this.IsAltimetryNewPointsLoad)
                    {
                        this.altimetryNewPoints = null;
                    }
                    break;
                default:
                    // An unknown type throws before any list is touched.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Überprüfung ob die Änderungen in allen Punkten gespeichert werden soll und Speichern der geänderten Punkte.
        /// </summary>
        /// <param name="fieldPoints">Auflistung von SurveyFieldPoint.</param>
        private bool CheckModificationAndSave(IList<SurveyFieldPoint> fieldPoints)
        {
            //Überprüfung ob Änderungen gespeichert werden sollen.
            foreach (StateObject item in fieldPoints)
            {
                // Items are handled in list order, and the first veto stops the loop. Example: for
                // [A, B, C] with a handler that cancels on B, A is saved if changed, B is neither
                // saved nor converted, C is not visited, and false is returned.
                if (!this.CheckModificationAndSave(item))
                {
                    return false;
                }
            }
            // An empty list returns true without raising the event.
            return true;
        }

        /// <summary>
        /// Überprüfung ob die Änderungen in allen Punkten gespeichert werden soll und Speichern der geänderten Punktgruppen.
        /// </summary>
        /// <param name="moveablePoints">Auflistung von SurveyMoveableFixpointMeasure.</param>
        private bool CheckModificationAndSave(IList<SurveyMoveableFixpointMeasure> moveablePoints)
        {
            //Überprüfung ob Änderungen gespeichert werden sollen.
            foreach (StateObject item in moveablePoints)
            {
                // Same rule for groups. The group object itself is passed to the handler and
                // saved, not its main point.
                if (!this.CheckModificationAndSave(item))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Überprüfung ob die Änderungen in allen Punkten gespeichert werden soll und Speichern des geänderten Punktobjektes.
        /// </summary>
        /// <param name="item">Punktobjekt.</param>
        private bool CheckModificationAndSave(StateObject item)
        {
            // Without subscribers there is no veto and the item is only saved. Otherwise every
            // subscriber receives the item as sender and the same fresh CancelEventArgs, so the
            // value of Cancel after the last subscriber has run decides.
            if (this.onPropertyChanged != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                this.onPropertyChanged(item, e);
                if (e.Cancel)
                {
                    // A cancelled item is not saved, so its pending edits stay in memory.
                    return false;
                }
            }

            // Pending edits are written before the caller changes the point's type, so the
            // conversion starts from the saved state of the item.
            if (item.Changed)
            {
                item.Save();
            }

            return true;
        }

        /// <summary>
        /// Lädt die Punktliste.
        /// </summary>
        /// <param name="type">Typ der Punktliste.</param>
        private void LoadPoints(SurveyFieldPointsTypeList type)
        {
            // Überprüfung ob eine Wartebox angezeigt werden soll.
            if (this.loadWithProgressBar)
            {
                // The job runs LoadPointsCollectionBackgroundJob while a continuous status form is
                // shown modally. The requested type reaches the job through frm.Parameters and
                // arrives there as parameters[0].
                BackgroundJob<object> job = new BackgroundJob<object>(this.LoadPointsCollectionBackgroundJob);

                StatusForm<object> frm = StatusForm<object>.CreateContinuousForm(job);
                frm.Parameters = new object[] { type };
                frm.CancelButtonEnabled = true;
                // Cancelling aborts the worker thread, so the list field may be left partly
                // filled. The branch below handles that case.
                frm.AbortThreadOnCancel = true;
                frm.ShowDialog();

                // Überprüfung ob der Dialog mit Cancel beendet wurde.
                if (frm.DialogResult == DialogResult.Cancel)
                {
                    // After a cancel, the field of the requested type is reset to null. The lazy
                    // getter then returns null for this call and loads again on its next call.
                    switch (type)
                    {
                        case SurveyFieldPointsTypeList.AltimetryFixpoint:
                            this.altimetryFixPoints = null;
                            break;
                        case SurveyFieldPointsTypeList.AltimetryMovePoint:
                            this.altimetryMovePoints = null;
                            break;
                        case SurveyFieldPointsTypeList.AltimetryNewPoint:
                            this.altimetryNewPoints = null;
                            break;
                        case SurveyFieldPointsTypeList.PlanimetryFixpoint:
                            this.planimetryFixPoints = null;
                            break;
                        case SurveyFieldPointsTypeList.PlanimetryMovePoint:
                            this.planimetryMovePoints = null;
                            break;
                        case SurveyFieldPointsTypeList.PlanimetryNewPoint:
                            this.planimetryNewPoints = null;
                            break;
                        default:
                            throw new NotSupportedException();
                    }
                }
            }
            else
            {
                // Without a progress form, the load runs on the calling thread, still inside the
                // getter's lock.
                this.LoadPointsCollection(type);
            }
        }

        /// <summary>
        /// Backgound-Methode zum Laden der Punktliste.
        /// </summary>
        /// <param name="progressForm">Status-Form</param>
        /// <param name="parameters">Parameter, die für diese Methode benötigt werden.</param>
        private void LoadPointsCollectionBackgroundJob(IStatusDisplay progressForm, params object[] parameters)
        {
            // Shows the loading message on the status form before the load starts.
            progressForm.Status = Resources.WaitWhileLoadingSurveyFieldPoints;

            // parameters[0] is the type that LoadPoints put into frm.Parameters; the cast throws
            // if anything else is passed.
            this.LoadPointsCollection((SurveyFieldPointsTypeList)parameters[0]);
        }

        /// <summary>
        /// Lädt die Punkte in die Liste.
        /// </summary>
        /// <param name="type">Typ der Punktliste.</param>
        private void LoadPointsCollection(SurveyFieldPointsTypeList type)
        {
            #region Löste den Selectstatement aus
            // Fixed and new lists are built in two steps. FidDictionary returns the FIDs of the
            // given type for this project, and the project's FieldPoints are filtered against that
            // set. Example: FieldPoints with FIDs 10, 11 and 12 and a set holding 11, 12 and 40
            // yield 11 and 12. FID 40 has no point in FieldPoints and is skipped.
            System.Collections.Generic.HashSet<long> fidDic = null;
            switch (type)
            {
                case SurveyFieldPointsTypeList.AltimetryFixpoint: // Höhen-Festpunkte
                    {
                        // The field is assigned before it is filled, so it is already non-null
                        // while loading. This is why LoadPoints resets it after a cancel.
                        this.altimetryFixPoints = new CoordinateManagerFieldPointCollection<SurveyFieldPoint>();

                        fidDic = SurveyFieldPoints.FidDictionary(this.connection, this.surCalculationProject, type);

                        foreach (SurveyFieldPoint item in surCalculationProject.FieldPoints)
                        {
                            if (fidDic.Contains(item.FID))
                            {
                                this.altimetryFixPoints.Add(item);
                            }
                        }
                    }
                    break;
                case SurveyFieldPointsTypeList.AltimetryMovePoint: // Höhen-Ortspunkte
                    {
                        // Building the group collection can mark the calculation project as
                        // changed. The Changed flag is captured first, so that only a change
                        // caused by this load is saved at once in a transaction. A project that
                        // already had pending edits is left for its own save.
                        bool isSCPModify = surCalculationProject.Changed;
                        // The two flags passed here are false, true for the altimetry groups. The
                        // planimetry case below passes true, false.
                        SurveyMoveableFixpointMeasures auxList = new SurveyMoveableFixpointMeasures(this.surCalculationProject.MoveablePointsSession, this.connection, false, true);

                        if ((!isSCPModify) && (surCalculationProject.Changed))
                        {
                            surCalculationProject.SaveInTransaction();
                        }

                        // Sized to the collection's count, then filled with the same group objects
                        // in enumeration order.
                        this.altimetryMovePoints = new CoordinateManagerFieldPointCollection<SurveyMoveableFixpointMeasure>(auxList.Count);

                        foreach (SurveyMoveableFixpointMeasure item in auxList)
                        {
                            this.altimetryMovePoints.Add(item);
                        }
                    }
                    break;
                case SurveyFieldPointsTypeList.AltimetryNewPoint: // Höhen-Neupunkte
                    {
                        this.altimetryNewPoints = new CoordinateManagerFieldPointCollection<SurveyFieldPoint>();

                        fidDic= SurveyFieldPoints.FidDictionary(this.connection, this.surCalculationProject, type);

                        foreach (SurveyFieldPoint item in surCalculationProject.FieldPoints)
                        {
                            if (fidDic.Contains(item.FID))
                            {
                                this.altimetryNewPoints.Add(item);
                            }
                        }
                    }
                    break;
                case SurveyFieldPointsTypeList.PlanimetryFixpoint: // Lage-Festpunkte
                    {
                        this.planimetryFixPoints = new CoordinateManagerFieldPointCollection<SurveyFieldPoint>();

                        fidDic = SurveyFieldPoints.FidDictionary(this.connection, this.surCalculationProject, type);

                        foreach (SurveyFieldPoint item in surCalculationProject.FieldPoints)
                        {
                            if (fidDic.Contains(item.FID))
                            {
                                this.planimetryFixPoints.Add(item);
                            }
                        }
                    }
                    break;
                case SurveyFieldPointsTypeList.PlanimetryMovePoint: // Lage-Ortspunkte
                    {
                        bool isSCPModify = surCalculationProject.Changed;
                        SurveyMoveableFixpointMeasures auxList = new SurveyMoveableFixpointMeasures(this.surCalculationProject.MoveablePointsSession, this.connection, true, false);

                        if ((!isSCPModify) && (surCalculationProject.Changed))
                        {
                            surCalculationProject.SaveInTransaction();
                        }

                        this.planimetryMovePoints = new CoordinateManagerFieldPointCollection<SurveyMoveableFixpointMeasure>(auxList.Count);

                        foreach (SurveyMoveableFixpointMeasure item in auxList)
                        {
                            this.planimetryMovePoints.Add(item);
                        }

                    }
                    break;
                case SurveyFieldPointsTypeList.PlanimetryNewPoint: // Lage-Neupunkte
                    {
                        this.planimetryNewPoints = new CoordinateManagerFieldPointCollection<SurveyFieldPoint>();

                        fidDic = SurveyFieldPoints.FidDictionary(this.connection, this.surCalculationProject, type);

                        foreach (SurveyFieldPoint item in surCalculationProject.FieldPoints)
                        {
                            if (fidDic.Contains(item.FID))
                            {
                                this.planimetryNewPoints.Add(item);
                            }
                        }
                    }
                    break;
                default:
                    // An unknown type throws before any field is assigned.
                    throw new NotSupportedException();
            }
            #endregion
        }
        #endregion

        #region TypeCheck-Methoden
        /// <summary>
        /// Methode überprüft alle Einträge ob der PlaniType noch zum EingabeType passt.  
        /// </summary>
        private void CheckCollectionItemsPlaniFix()
        {
            // An unloaded list is skipped. Mismatches are gathered first and removed afterwards,
            // because removing from a standard collection while enumerating it with foreach
            // invalidates the enumerator. removePoints is created only once the first mismatch
            // turns up.
            if (this.planimetryFixPoints != null)
            {
                List<SurveyFieldPoint> removePoints = null;

                foreach (SurveyFieldPoint item in this.planimetryFixPoints)
                {
                    // Any PlaniType other than FixPoint counts as a mismatch, for example NewPoint
                    // or MovePoint.
                    if (item.PlaniType != PointCalcType.FixPoint)
                    {
                        if (removePoints == null)
                        {
                            removePoints = new List<SurveyFieldPoint>();
                        }

                        removePoints.Add(item);
                    }
                }

                if (removePoints != null)
                {
                    foreach (SurveyFieldPoint removeItem in removePoints)
                    {
                        this.planimetryFixPoints.Remove(removeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Methode überprüft alle Einträge ob der PlaniType noch zum EingabeType passt.  
        /// </summary>
        private void CheckCollectionItemsPlaniNew()
        {
            if (this.planimetryNewPoints != null)
            {
                List<SurveyFieldPoint> removePoints = null;

                foreach (SurveyFieldPoint item in this.planimetryNewPoints)
                {
                    // Unlike the fix sweep, only FixPoint and MovePoint count as mismatches. Every
                    // other type, NewPoint included, stays in the new list.
                    if (item.PlaniType == PointCalcType.FixPoint || item.PlaniType == PointCalcType.MovePoint)
                    {
                        if (removePoints == null)
                        {
                            removePoints = new List<SurveyFieldPoint>();
                        }

                        removePoints.Add(item);
                    }
                }

                if (removePoints != null)
                {
                    foreach (SurveyFieldPoint removeItem in removePoints)
                    {
                        this.planimetryNewPoints.Remove(removeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Methode überprüft alle Einträge ob der AltiType noch zum EingabeType passt.  
        /// </summary>
        private void CheckCollectionItemsAltiFix()
        {
            if (this.altimetryFixPoints != null)
            {
                List<SurveyFieldPoint> removePoints = null;

                foreach (SurveyFieldPoint item in this.altimetryFixPoints)
                {
                    // Same two-pass sweep as CheckCollectionItemsPlaniFix, keyed on AltiType: any
                    // entry not typed FixPoint is removed.
                    if (item.AltiType != PointCalcType.FixPoint)
                    {
                        if (removePoints == null)
                        {
                            removePoints = new List<SurveyFieldPoint>();
                        }

                        removePoints.Add(item);
                    }
                }

                if (removePoints != null)
                {
                    foreach (SurveyFieldPoint removeItem in removePoints)
                    {
                        this.altimetryFixPoints.Remove(removeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Methode überprüft alle Einträge ob der AltiType noch zum EingabeType passt.  
        /// </summary>
        private void CheckCollectionItemsAltiNew()
        {
            if (this.altimetryNewPoints != null)
            {
                List<SurveyFieldPoint> removePoints = null;

                foreach (SurveyFieldPoint item in this.altimetryNewPoints)
                {
                    // Only entries now typed FixPoint or MovePoint by AltiType are removed; all
                    // others stay in the altimetry new list.
                    if (item.AltiType == PointCalcType.FixPoint || item.AltiType == PointCalcType.MovePoint)
                    {
                        if (removePoints == null)
                        {
                            removePoints = new List<SurveyFieldPoint>();
                        }

                        removePoints.Add(item);
                    }
                }

                if (removePoints != null)
                {
                    foreach (SurveyFieldPoint removeItem in removePoints)
                    {
                        this.altimetryNewPoints.Remove(removeItem);
                    }
                }
            }
        }
        #endregion
    }
}
