-- The centre-control dialog's database (DB.ControlTypeAndParam_DbPath), made from this script on first use.
-- One table of three kinds of row (TYPE): the control types (TYPENO, CONTROLNAME), the controls of a
-- type (PARENT_NO = the type, CONTROLNO, COMNO and COMNAME the control), and the parameter of a control
-- (PARENT_NO and CONTROLNO = the control, COMNO = the type) with its code text (VARFUNCTION), the head of
-- its frames (REGISTER), its value kind (VARARGE, 10: typed in) and range. A control's row comes before
-- its parameter's: the dialog takes the first row of a CONTROLNO as the control, and makes a value box
-- for each parameter of it whose COMNO is that row's PARENT_NO (the type).
CREATE TABLE CONTROLTYPEANDPARAM (TYPE TEXT, TYPENO INTEGER, PARENT_NO INTEGER, CONTROLNO INTEGER, CONTROLNAME TEXT,
    CONTROLVARARGE TEXT, CONTROLRANGE TEXT, VARARGE TEXT, RANGE TEXT, COMNO INTEGER, COMNAME TEXT, TYPEDESC TEXT,
    TYPERANGE TEXT, TYPEVARARGE TEXT, VARFUNCTION TEXT, REGISTER TEXT);

INSERT INTO CONTROLTYPEANDPARAM VALUES ('type', 1, 0, 0, 'Volume', '', '', '', '', 0, '', 'Volume of a channel', '', '', '', '');
INSERT INTO CONTROLTYPEANDPARAM VALUES ('type', 2, 0, 0, 'Preset', '', '', '', '', 0, '', 'Recall a preset', '', '', '', '');
INSERT INTO CONTROLTYPEANDPARAM VALUES ('control', 0, 1, 11, '', '', '', '', '', 11, 'Master volume', '', '', '', '', '');
INSERT INTO CONTROLTYPEANDPARAM VALUES ('control', 0, 2, 21, '', '', '', '', '', 21, 'Recall preset', '', '', '', '', '');
INSERT INTO CONTROLTYPEANDPARAM VALUES ('param', 1, 11, 11, 'Master volume', '10', '0:100', '10', '0:100', 1, 'Volume', '', '100', '10',
    'Sets the master volume, 0 to 100', '0x7B01');
INSERT INTO CONTROLTYPEANDPARAM VALUES ('param', 2, 21, 21, 'Recall preset', '10', '1:16', '10', '1:16', 2, 'Preset', '', '16', '10',
    'Recalls preset 1 to 16', '0x7B02');
